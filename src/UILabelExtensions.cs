using ArabicSupport;

/// <summary>
/// The project's own addition to NGUI's label.
/// </summary>
public static class UILabelExtensions
{
	/// <summary>
	/// Sets the text, shaped by ArabicFixer when the current language is Arabic (as
	/// MenuController does for the Arabic language label).
	/// </summary>
	public static void SetTextWithLanguage(this UILabel label, string text)
	{
		label.text = LocalizationUtils.IsLeftToRight() ? text : ArabicFixer.Fix(text, true, false);
	}
}
