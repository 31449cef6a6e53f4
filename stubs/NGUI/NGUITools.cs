// Stand-in for NGUI's NGUITools: the sound volume setting and AddChild.
using UnityEngine;

public static class NGUITools
{
	/// <summary>0..1, kept in PlayerPrefs "Sound".</summary>
	public static float soundVolume { get { return PlayerPrefs.GetFloat("Sound", 1f); } }

	/// <summary>A clone of prefab under parent, with identity local position and rotation, unit scale and the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}
