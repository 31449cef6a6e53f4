using UnityEngine;

/// <summary>
/// Shows exactly one of three language-specific objects, matching the current language.
/// </summary>
public class LocalizeButton : MonoBehaviour
{
	// Object to activate when the "English" is the current language
	public GameObject englishButton;

	// Object to activate when the "Arabic" is the current language
	public GameObject arabicButton;

	// Object to activate when the "French" is the current language
	public GameObject frenchButton;

	void OnEnable()
	{
		SetButton();
	}

	/// <summary>
	/// Called when the language changes, so the shown object follows a switch made while this is
	/// active.
	/// </summary>
	void OnLocalize(Localization loc)
	{
		SetButton();
	}

	void SetButton()
	{
		// All three are hidden first; a language other than these three leaves none visible.
		englishButton.SetActive(false);
		arabicButton.SetActive(false);
		frenchButton.SetActive(false);

		if (PlayerConfig.instance.GetLanguage() == PlayerConfig.Language.English)
		{
			englishButton.SetActive(true);
		}
		if (PlayerConfig.instance.GetLanguage() == PlayerConfig.Language.Arabic)
		{
			arabicButton.SetActive(true);
		}
		if (PlayerConfig.instance.GetLanguage() == PlayerConfig.Language.French)
		{
			frenchButton.SetActive(true);
		}
	}

	/// <summary>
	/// Reports a missing reference up front, since SetButton would otherwise throw on the first
	/// null.
	/// </summary>
	public void Validate()
	{
		if (englishButton == null || arabicButton == null || frenchButton == null)
		{
			Debug.LogError("Localization is not set on " + name, this);
		}
	}
}
