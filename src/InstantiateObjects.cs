/*
 * Holds edit-mode settings for placing prefabs along a curve. On Awake it moves a child named
 * CombinedMesh onto the layer of that same name. Awake runs before the VisualCurve base's Start,
 * which destroys this component once play starts, so the layer is set even in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InstantiateObjects : VisualCurve
{
    private const string kGroupName = "Group";
    private const string kGroupXMarksName = "XMarks";
    private const string kCombinedMesh = "CombinedMesh";
    public GameObject[] prefabs;
    public float distance = 1;
    public float randomPositionTangent = 0;
    public float randomPositionNormal = 0;
    public float randomRotationY = 0;
    public bool mergeMeshes = false;
    public bool placeInsideOfCurve = false;
    public bool mergeXMarks = false;
    
    Transform groupGo;
    MeshFilter meshFilter;

    void Awake()
    {
        Transform combinedMeshTransform = transform.Find(kCombinedMesh);
        if (combinedMeshTransform != null)
        {
            combinedMeshTransform.gameObject.layer = GetCombinedMeshLayer();
        }
    }

    static int GetCombinedMeshLayer()
    {
        return LayerMask.NameToLayer(kCombinedMesh);
    }
}
