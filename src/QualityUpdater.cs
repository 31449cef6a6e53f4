/*
 * Maps a 0 to 1 slider value to a named Unity quality level and a global shader LOD cap. The raw
 * value is saved in PlayerPrefs, so Awake restores the slider and bar on the next run.
 */
using UnityEngine;

public class QualityUpdater : MonoBehaviour
{
	public const string kPP_Quality = "QualityLevel";
	public const float QualityDefault = 1f;

	public UISlider slider;
	public PowerBar controlBar;

	void Awake()
	{
		slider.sliderValue = controlBar.value = PlayerPrefs.GetFloat(kPP_Quality, QualityDefault);
	}

	public void SetGraphicsQuality(float quality)
	{
		var qualityLevel = 0;
		// Only low lowers the cap: 0.1 gives level 1 and LOD 1030, and 0.5 gives level 2 and LOD
		// 1060.
		var lod = 1060;

		// Selects Low, Mid, High quality between the values: 0.0, 0.25, 0.75, 1.0
		if (quality < 0.25f)
		{
			qualityLevel = 1; // low
			lod = 1030;
		}
		else if (quality < 0.75f)
		{
			qualityLevel = 2; // medium
		}
		else
		{
			qualityLevel = 3; // good
		}

		SetQualityLevel(qualityLevel);
		Shader.globalMaximumLOD = lod;

		PlayerPrefs.SetFloat(kPP_Quality, quality);
		PlayerPrefs.Save();
	}

	void SetQualityLevel(int n)
	{
		string levelName = "Low";

		if (n == 2)
		{
			levelName = "Medium";
		}
		else if (n == 3)
		{
			levelName = "Good";
		}

		// The level is found by name; if no name matches, the quality stays as it was.
		string[] levelNames = QualitySettings.names;
		for (int i = 0; i < levelNames.Length; ++i)
		{
			if (levelNames[i] == levelName)
			{
				QualitySettings.SetQualityLevel(i, true);
				break;
			}
		}
	}
}
