/*
 * Edit-mode settings for a curve tool; the VisualCurve base removes the component in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BuildDistanceToCurve : VisualCurve
{
    public bool drawDebug;
    public float step = 1;
    public float errorTollerance = .2f;
}
