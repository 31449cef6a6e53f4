using UnityEngine;

public class SelectLanguage : MonoBehaviour
{
	public PlayerConfig.Language language;

	void OnClick()
	{
		// Stored first: LocalizeButton and the web services read the language from PlayerConfig.
		PlayerConfig.instance.SetLanguage(language);
		// Does nothing until the localization system exists.
		if (Localization.instance != null)
		{
			Localization.instance.currentLanguage = language.ToString();
		}
	}
}
