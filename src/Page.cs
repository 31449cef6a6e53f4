using UnityEngine;

/// <summary>
/// A menu page; StateController switches between them. Messages built by
/// MenuController.NewMessage carry one too, for their defaultNext.
/// </summary>
public class Page : MonoBehaviour
{
	/// <summary>
	/// Localization key or already localized text, shown in the title bar by
	/// MenuController.SetPageTitle.
	/// </summary>
	public string pageTitle = string.Empty;
	public string pageSubtitle = string.Empty;
	/// <summary>
	/// Enables the title bar's UILocalize, so the title follows a language change.
	/// </summary>
	public bool localizeTitleImmediatelly = true;
	/// <summary>
	/// The page to go to after this one, e.g. after a message.
	/// </summary>
	public Page defaultNext;
	/// <summary>
	/// A message shown once, on the next visit of this page.
	/// </summary>
	public GameObject extraPage;
	/// <summary>
	/// Like extraPage, but shown only in Bonus mode.
	/// </summary>
	public GameObject extraBonusPage;
}
