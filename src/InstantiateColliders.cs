/*
 * Edit-mode collider settings for a curve; VisualCurve removes the component in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InstantiateColliders : VisualCurve
{
    Transform groupGo;
    public float width = 1;
    public float height = 1;
    public float step = 1;
    public float errorTollerance = .1f;
}
