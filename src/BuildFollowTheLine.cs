/*
 * Edit-mode settings for a line along a curve; the VisualCurve base destroys the component once
 * play starts.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BuildFollowTheLine : VisualCurve
{
    public Material lineMaterial;
    private Transform lineTransform;
    public float y = 0.1f;
    public float width = 0.2f;
    public float step = 1;
    public float errorTollerance = .1f;
}
