using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene and hierarchy helpers used by scripts and by the static web service code. It sits in the
/// global namespace so that it wins over Prime31.Utils in files that import Prime31.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Returns the scene instance of T, inactive ones included, preferring an active one. Null
	/// when there is none; that is logged as an error unless optional is set.
	/// </summary>
	public static T FindSceneObject<T>(bool optional = false) where T : Component
	{
		T found = null;
		foreach (T obj in Resources.FindObjectsOfTypeAll(typeof(T)))
		{
			if (obj.gameObject.activeInHierarchy)
			{
				return obj;
			}
			if (found == null)
			{
				found = obj;
			}
		}

		if (found == null && !optional)
		{
			Debug.LogError("Scene object not found: " + typeof(T).Name);
		}
		return found;
	}

	/// <summary>
	/// Depth-first search of root's descendants for the first one with exactly this name.
	/// </summary>
	public static Transform FindChild(Transform root, string name)
	{
		foreach (Transform child in root)
		{
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindChild(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Every descendant of root with this name, in depth-first order.
	/// </summary>
	public static List<Transform> GetChilds(Transform root, string name)
	{
		List<Transform> result = new List<Transform>();
		foreach (Transform child in root)
		{
			if (child.name == name)
			{
				result.Add(child);
			}
			result.AddRange(GetChilds(child, name));
		}
		return result;
	}

	/// <summary>
	/// Waits in real time, so it also finishes while Time.timeScale is 0 (the pause menu).
	/// </summary>
	public static IEnumerator WaitForNSeconds(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
	}
}
