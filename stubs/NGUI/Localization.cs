// Stand-in for NGUI's Localization and UILocalize: string tables loaded from Resources (`Key = Value` a line),
// OnLocalize sent to every active object when the language changes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The string table of the current language; one instance, made on first use if the scene has none.</summary>
public class Localization : MonoBehaviour
{
	static Localization mInst;
	// The language outlives the instance, which may go with its scene.
	static string mLanguage;
	static Dictionary<string, string> mTable = new Dictionary<string, string>();

	public string startingLanguage = "English";

	public static Localization instance
	{
		get
		{
			if (mInst == null) mInst = FindObjectOfType(typeof(Localization)) as Localization;
			if (mInst == null) mInst = new GameObject("_Localization").AddComponent<Localization>();
			return mInst;
		}
	}

	void Awake()
	{
		if (mInst == null) mInst = this;
	}

	/// <summary>Setting it loads the table named so from Resources and tells every object.</summary>
	public string currentLanguage
	{
		get { if (mLanguage == null) currentLanguage = startingLanguage; return mLanguage; }
		set
		{
			if (value == mLanguage) return;
			mLanguage = value;
			mTable = new Dictionary<string, string>();
			TextAsset asset = Resources.Load(value) as TextAsset;
			if (asset == null) Debug.LogError("Localization table not found: " + value);
			else
			{
				foreach (string line in asset.text.Split('\n'))
				{
					int eq = line.IndexOf('=');
					if (eq > 0 && !line.StartsWith("//")) mTable[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
				}
			}
			foreach (GameObject go in Engine.AllObjects.ToList())
				if (go != null && go.activeInHierarchy) go.SendMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>The text for key in the current language, or the key itself when the table lacks it.</summary>
	public string Get(string key)
	{
		string val;
		return currentLanguage != null && mTable.TryGetValue(key, out val) ? val : key;
	}
}

/// <summary>Keeps the sibling label showing the current language's text for key.</summary>
public class UILocalize : MonoBehaviour
{
	public string key;
	bool mStarted;

	void Start() { mStarted = true; Localize(); }
	void OnEnable() { if (mStarted) Localize(); }
	void OnLocalize(Localization loc) { if (enabled) Localize(); }

	public void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if (string.IsNullOrEmpty(key)) key = label.text;
		label.text = Localization.instance.Get(key);
	}
}
