// Host helpers for scene builders: what a scene file would hold, made in code (objects, components, labels, buttons).
using UnityEngine;

public static class Build
{
	/// A new scene object under parent (world origin when parent is null).
	public static GameObject Object(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		if (!active)
			go.SetActive(false);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	/// A new object under parent with component T; returns the component.
	public static T Child<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Object(name, parent, active).AddComponent<T>();
	}

	/// An NGUI label, localized by localizeKey when given.
	public static GameObject Label(string name, Transform parent, string text, string localizeKey = null)
	{
		GameObject go = Object(name, parent);
		UILabel label = go.AddComponent<UILabel>();
		label.text = text;
		if (localizeKey != null)
			go.AddComponent<UILocalize>().key = localizeKey;
		return go;
	}

	/// A clickable object (collider, as NGUI's event camera needs) with a "Label" child.
	public static GameObject Button(string name, Transform parent, string labelText, string localizeKey = null)
	{
		GameObject go = Object(name, parent);
		go.AddComponent<BoxCollider>();
		Label("Label", go.transform, labelText, localizeKey);
		return go;
	}

	/// A button with script T on it; returns the script.
	public static T Button<T>(string name, Transform parent, string labelText, string localizeKey = null) where T : Component
	{
		return Button(name, parent, labelText, localizeKey).AddComponent<T>();
	}

	/// The UILabel of a button or label object (its own or its "Label" child's).
	public static UILabel LabelOf(GameObject go)
	{
		UILabel label = go.GetComponent<UILabel>();
		if (label == null)
		{
			Transform t = go.transform.Find("Label");
			if (t != null)
				label = t.GetComponent<UILabel>();
		}
		return label;
	}
}
