using UnityEngine;

/// <summary>
/// Paints the skid marks of one wheel. Each painted piece is a flat mark lying on the ground from
/// the previous section of its trail to the new one, as its own object tagged "SkidCopy" (the
/// debug "SKID RESET" destroys those). Once maxMarks sections exist the oldest are painted over.
/// </summary>
public class CarSkidmarks : MonoBehaviour
{
	public int maxMarks = 512;
	public float markWidth = 0.35f;
	/// <summary>
	/// A section closer than this to the previous one is not painted; the trail goes on from the
	/// previous one.
	/// </summary>
	public float minDistance = 0.25f;
	public Material markMaterial;

	class MarkSection
	{
		public Vector3 pos;
		public float intensity;
		public GameObject mark;
	}

	private MarkSection[] sections;
	private int nextIndex;

	void Awake()
	{
		sections = new MarkSection[maxMarks];
	}

	/// <summary>
	/// Adds a section at pos (on the ground) and returns its index for the next call. lastIndex is
	/// the trail's previous section; newMark starts a new trail; (-1, false) paints nothing and
	/// returns -1. The intensity (0..1, speed / maxSpeed) is the mark's opacity.
	/// </summary>
	public int PaintSkidmarks(Vector3 pos, float intensity, int lastIndex, bool newMark)
	{
		if (lastIndex < 0 && !newMark)
		{
			return -1;
		}

		MarkSection last = (lastIndex >= 0 && !newMark) ? sections[lastIndex] : null;
		if (last != null && (pos - last.pos).sqrMagnitude < minDistance * minDistance)
		{
			return lastIndex;
		}

		int index = nextIndex;
		nextIndex = (nextIndex + 1) % maxMarks;
		MarkSection section = sections[index];
		if (section == null)
		{
			section = sections[index] = new MarkSection();
		}
		section.pos = pos;
		section.intensity = Mathf.Clamp01(intensity);

		if (last == null)
		{
			// The first section of a trail has nothing to join yet.
			if (section.mark != null)
			{
				section.mark.SetActive(false);
			}
			return index;
		}

		if (section.mark == null)
		{
			section.mark = new GameObject("Skidmark");
			section.mark.tag = "SkidCopy";
			section.mark.transform.parent = transform;
			MeshRenderer mr = section.mark.AddComponent<MeshRenderer>();
			mr.sharedMaterial = markMaterial;
		}
		section.mark.SetActive(true);

		Vector3 dir = pos - last.pos;
		Transform t = section.mark.transform;
		t.position = (pos + last.pos) * 0.5f;
		t.rotation = Quaternion.LookRotation(dir);
		t.localScale = new Vector3(markWidth, 1f, dir.magnitude);
		Renderer r = section.mark.renderer;
		if (r.sharedMaterial != null)
		{
			Color c = r.material.color;
			c.a = section.intensity;
			r.material.color = c;
		}
		return index;
	}
}
