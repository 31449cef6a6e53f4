using UnityEngine;

public class SelectLanguage : MonoBehaviour
{
	public PlayerConfig.Language language;

	void OnClick()
	{
		// Does nothing until the localization system exists.
		if (Localization.instance != null)
		{
			Localization.instance.currentLanguage = language.ToString();
		}
	}
}
