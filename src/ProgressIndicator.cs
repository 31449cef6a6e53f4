/*
 * Rotates this object in 30-degree jumps at 100 degrees per second, starting again from zero on
 * each enable.
 */
using UnityEngine;

public class ProgressIndicator : MonoBehaviour
{
    private float rotation;
    void OnEnable()
    {
        rotation = 0f;
    }

    private void Update()
    {
        rotation += Time.deltaTime * 100;
        transform.localEulerAngles = new Vector3(0f, 0f, -Mathf.FloorToInt(rotation) / 30 * 30); // rounded to 30 degrees
    }
}
