/*
 * Moves this object under stage at its local origin with no rotation when the scene starts, then
 * removes only this component.
 */
using UnityEngine;

public class CarCustomizationScene : MonoBehaviour 
{
    public Transform stage;

    // Use this for initialization
    void Start () 
    {
        if(stage == null)
        {
            Debug.LogError("Stage is null");
        }

        transform.parent = stage;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        // remove this script
        Destroy(this);
    }
}
