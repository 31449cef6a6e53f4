/*
 * Base for edit-mode curve tools; the component destroys itself in Start during play.
 */
using UnityEngine;

public abstract class VisualCurve : MonoBehaviour
{
    void Start()
    {
        if (Application.isPlaying)
        {
            Destroy(this);
        }
    }
}
