/*
 * Builds a path from child sphere objects named Point0, Point1 and so on, drawn either as straight
 * segments or as Hermite-smoothed segments. Points are tagged as skip, enter or exit points by the
 * material on their renderer. In the editor, OnDrawGizmos re-reads the children on each repaint
 * and caches their positions. When any position changes it sends UpdateCurve to the components on
 * this object, then draws the path and coloured circles. At play start, Start copies the positions
 * and destroys the point objects, so GetPointPositions, GetLength and Evaluate then work only from
 * the cached array.
 */
using System.Collections.Generic;
using UnityEngine;

public class Curve : MonoBehaviour
{
    public bool smooth = false;
    public Material normalMaterial;
    public Material skipPointMaterial;
    public Material enterMinigameMaterial;
    public Material exitMinigameMaterial;
    [HideInInspector]
    public List<Transform> points = new List<Transform>();
    /// <summary>
    /// Cached world positions; after Start this is the only point data left.
    /// </summary>
    Vector3[] pointPositions = new Vector3[0];
    /// <summary>
    /// Indices into points, rebuilt from materials by RecollectPoints, which also appends the last
    /// index as a skip point.
    /// </summary>
    [HideInInspector]
    public List<int> skipPoints = new List<int>();
    [HideInInspector]
    public List<int> enterPoints = new List<int>();
    [HideInInspector]
    public List<int> exitPoints = new List<int>();
    public Color color = Color.white;
    
    public enum PointType
    {
        Normal,
        SkipPoint,
        EnterPoint,
        ExitPoint,
        Toggle
    }
    
    public Vector3[] GetPointPositions()
    {
        return pointPositions;
    }

    void Start()
    {
        // The positions are stored before the points are destroyed, because after this only the
        // stored positions are left.
        CollectPoints();
        pointPositions = new Vector3[points.Count];
        for (int i = 0 ; i < points.Count ; i++)
        {
            pointPositions[i] = points[i].position;
            Destroy(points[i].gameObject);
        }
        // A later CollectCurvePoints sees null and rebuilds the list by searching children by
        // name.
        points = null;
    }

    /// <summary>
    /// Appends a point one unit past the last point, along the final segment's direction. With one
    /// point it goes one unit forward of that point, and with none at the curve's own position.
    /// Example: last points at (0,0,0) and (0,0,3) give a new point at (0,0,4).
    /// </summary>
    public GameObject AddPoint()
    {
        CollectPoints();
        Vector3 pos = transform.position;
        if (points.Count > 1)
        {
            pos = points[points.Count - 1].position;
            Vector3 delta = pos - points[points.Count - 2].position;
            pos += delta.normalized;
        }
        else if (points.Count == 1)
        {
            pos = points[0].position + Vector3.forward;
        }
        return InsertPoint(points.Count, pos);
    }

    /// <summary>
    /// Creates a sphere child at pos, removes its collider, inserts it at index and renames every
    /// point so names match indices again. CollectCurvePoints relies on that naming when it
    /// searches. Index lists such as skipPoints are not shifted here; the next CollectPoints
    /// rebuilds them from materials.
    /// </summary>
    public GameObject InsertPoint(int index, Vector3 pos)
    {
        GameObject Point = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        Point.transform.parent = transform;
        Point.transform.position = pos;
        DestroyImmediate(Point.collider);
        points.Insert(index, Point.transform);
        for (int i = 0 ; i < points.Count ; i++)
        {
            points[i].name = "Point" + i;
        }

        return Point;
    }

    void LoadMaterials()
    {

    }

    /// <summary>
    /// Sets the material for the chosen type and records the object's current index in the matching
    /// list. Nothing happens when that material is unset, and Toggle has no case. A point recorded
    /// twice stays twice until RecollectPoints rebuilds the lists.
    /// </summary>
    public void ChangeMaterial(GameObject go, PointType changeToType)
    {
        LoadMaterials();

        switch (changeToType)
        {
            case PointType.Normal:
                if (normalMaterial != null)
                {
                    go.renderer.sharedMaterial = normalMaterial;
                }
                break;
            case PointType.SkipPoint:
                if (skipPointMaterial != null)
                {
                    go.renderer.sharedMaterial = skipPointMaterial;
                    AddSpecPoint(go, skipPoints);
                    AddSpecPoint(go, exitPoints);
                }
                break;
            case PointType.EnterPoint:
                if (enterMinigameMaterial != null)
                {
                    go.renderer.sharedMaterial = enterMinigameMaterial;
                    AddSpecPoint(go, enterPoints);
                }
                break;
            case PointType.ExitPoint:
                if (exitMinigameMaterial != null)
                {
                    go.renderer.sharedMaterial = exitMinigameMaterial;
                    AddSpecPoint(go, exitPoints);
                }
                break;
        }

    }

    /// <summary>
    /// Keeps the cached transform list while it is intact, then rebuilds the three index lists from
    /// materials on every call.
    /// </summary>
    void CollectPoints()
    {
        CollectCurvePoints();
        RecollectPoints();
    }

    bool IsSkipPoint(Transform point)
    {
        // These checks match on the material name and are false while the material is not
        // assigned. Name matching also catches instance copies with a suffix in the name.
        return skipPointMaterial != null && point.renderer.sharedMaterial.name.Contains(skipPointMaterial.name);
    }

    bool IsEnterPoint(Transform point)
    {
        return enterMinigameMaterial != null && point.renderer.sharedMaterial.name.Contains(enterMinigameMaterial.name);
    }

    bool IsExitPoint(Transform point)
    {
        return exitMinigameMaterial != null && point.renderer.sharedMaterial.name.Contains(exitMinigameMaterial.name);
    }

    /// <summary>
    /// Adds the index of go within points; if go is not one of the points nothing is added.
    /// </summary>
    void AddSpecPoint(GameObject go, List<int> list)
    {
        for (int i = 0; i < points.Count; i++)
        {
            if (go.transform == points[i])
            {
                list.Add(i);
            }
        }
    }

    void RecollectPoints()
    {
        LoadMaterials();
        if (points == null)
        {
            return;
        }

        // Fresh lists on every call, so indices recorded by ChangeMaterial are replaced by what
        // the materials show; with no points the appended skip index is -1.
        skipPoints = new List<int>();
        enterPoints = new List<int>();
        exitPoints = new List<int>();
        // With no special material nothing can match, so the loop is skipped and only the final
        // skip index is added.
        if (skipPointMaterial != null || enterMinigameMaterial != null || exitMinigameMaterial != null)
        {
            for (int i = 0; i < points.Count; i++)
            {
                if (IsSkipPoint(points[i]) && skipPointMaterial != null)
                {
                    skipPoints.Add(i);
                }
                if (IsEnterPoint(points[i]) && enterMinigameMaterial != null)
                {
                    enterPoints.Add(i);
                }
                if (IsExitPoint(points[i]) && exitMinigameMaterial != null)
                {
                    exitPoints.Add(i);
                }
            }
        }

        // add last point as skip
        skipPoints.Add(points.Count - 1);
    }

    /// <summary>
    /// Reuses the current list unless it is empty or holds a destroyed transform, which compares
    /// equal to null in Unity. Otherwise it rebuilds the list by looking up children by name.
    /// </summary>
    void CollectCurvePoints()
    {
        if (this.points != null && this.points.Count > 0)
        {
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i] == null)
                {
                    this.points = null;
                    break;
                }
            }
            if (this.points != null)
            {
                return;
            }
        }

        this.points = new List<Transform>();
        // Every point is a child, so the names up to the child count, and ten more for numbers
        // that were skipped, are searched.
        for (int i = 0 ; i < transform.childCount + 10 ; i++)
        {
            Transform point = transform.Find("Point" + i);
            if (point != null)
            {
                this.points.Add(point);
            }
        }
    }

    void OnDrawGizmos()
    {
        CollectPoints();

        // Comparing each live position with the cache makes UpdateDependencies fire only when a
        // point moved or the point count changed.
        bool updatedPosition = false;
        if (pointPositions.Length != points.Count)
        {
            updatedPosition = true;
            pointPositions = new Vector3[points.Count];
        }
        for (int i = 0; i < points.Count; i++)
        {
            Vector3 pos = points[i].transform.position;
            if (pos != pointPositions[i])
            {
                updatedPosition = true;
                pointPositions[i] = pos;
            }
        }
        if (updatedPosition)
        {
            UpdateDependencies();
        }
            
        if (!smooth)
        {
            for (int i = 1 ; i < pointPositions.Length ; i++)
            {
                Debug.DrawLine(pointPositions[i - 1], pointPositions[i], color);
            }
        }
        else
        {
            float trackLength = GetLength();
            // Ten samples per point, at least two; 5 points give 50 steps, each trackLength/50
            // further along the path.
            int numPoints = Mathf.Max(2, pointPositions.Length*10);
            Vector3 lastPos = Evaluate(0);
            for (int i = 1 ; i <= numPoints ; i++)
            {
                Vector3 pos = Evaluate(trackLength * i / numPoints);
                Debug.DrawLine(pos, lastPos, color);
                lastPos = pos;
            }
        }
        // Skip is checked first, so a point matching several materials gets only the blue circle.
        if (skipPointMaterial != null || enterMinigameMaterial != null || exitMinigameMaterial != null)
        {
            foreach (var item in points)
            {
                if (IsSkipPoint(item))
                {
                    DrawCircle(item.position, 2, Color.blue, 16);
                }
                else if (IsEnterPoint(item))
                {
                    DrawCircle(item.position, 2, Color.yellow, 16);
                }
                else if (IsExitPoint(item))
                {
                    DrawCircle(item.position, 2, Color.red, 16);
                }
            }
        }
    }

    /// <summary>
    /// SendMessage reaches components on this same GameObject; with no UpdateCurve receiver nothing
    /// happens.
    /// </summary>
    public void UpdateDependencies()
    {
        SendMessage("UpdateCurve", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Draws segmentCount lines in the XZ plane, starting at position plus forward times radius.
    /// The loop runs to segmentCount inclusive so the last vertex, at angle 2π, meets the first; 16
    /// segments step by π/8.
    /// </summary>
    public static void DrawCircle(Vector3 position, float radius, Color col, int segmentCount)
    {
        float angleStep = 2 * Mathf.PI / segmentCount;
        Vector3 v0 = Vector3.zero;
        for (int i = 0; i <= segmentCount; i++)
        {
            float angle = i * angleStep;
            Vector3 v = position + (Mathf.Sin(angle) * Vector3.right + Mathf.Cos(angle) * Vector3.forward) * radius;
            if (i > 0)
            {
                Debug.DrawLine(v0, v, col);
            }
            v0 = v;
        }
    }

    /// <summary>
    /// Sum of straight segment lengths, also when smooth is set; (0,0,0), (3,0,0), (3,0,4) give 3 +
    /// 4 = 7.
    /// </summary>
    public float GetLength()
    {
        float length = 0;
        for (int i = 1 ; i < pointPositions.Length ; i++)
        {
            length += (pointPositions[i - 1] - pointPositions[i]).magnitude;
        }
        return length;
    }

    /// <summary>
    /// Takes a distance along the path and accumulates segment lengths in count until t falls in a
    /// segment; dt is the fraction along it. Example: for (0,0,0), (3,0,0), (3,0,4) and t = 5, the
    /// second segment covers 3 to 7, so dt = (5 - 3) / 4 = 0.5, giving (3,0,2) when not smooth. A t
    /// past the end falls to the last segment with dt above 1.
    /// </summary>
    public Vector3 Evaluate(float t) // 0 <= t <= length
    {
        float count = 0;
        for (int i = 1; i < pointPositions.Length; i++)
        {
            Vector3 deltaPos = pointPositions[i] - pointPositions[i - 1];
            float delta = deltaPos.magnitude;
            if (t <= count + delta || i == pointPositions.Length - 1)
            {
                float dt = (t - count) / delta;
                if (!smooth)
                {
                    return pointPositions[i - 1] + deltaPos * dt;
                }
                else
                {
                    // Tangents are scaled to this segment's length and follow the chord through
                    // the neighbouring points, so adjacent segments share tangent directions at a
                    // common point.
                    Vector3 d1 = i > 1 ? (pointPositions[i] - pointPositions[i - 2]).normalized * delta : deltaPos;
                    Vector3 d2 = i + 1 < pointPositions.Length ? (pointPositions[i - 1] - pointPositions[i + 1]).normalized * delta : -deltaPos;
                    // At either end there is no neighbour, so the missing tangent is the other one
                    // with its component along the segment flipped. With only two points both
                    // tangents stay along the segment, so the path is straight.
                    if (i <= 1)
                    {
                        d1 = d2 - deltaPos.normalized * Vector3.Dot(deltaPos.normalized, d2) * 2;
                    }
                    if (i + 1 >= pointPositions.Length)
                    {
                        d2 = d1 - deltaPos.normalized * Vector3.Dot(deltaPos.normalized, d1) * 2;
                    }
                    return CurveUtils.HermiteInterpolate(dt, pointPositions[i - 1], d1, -d2, pointPositions[i]);
                }
            }
            count += delta;
        }
        // One point returns that point; no points return the curve object's own position.
        return pointPositions.Length == 1 ? pointPositions[0] : this.transform.position;
    }

}
