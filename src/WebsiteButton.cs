/*
 * On click, opens the configured website URL through the platform's default handler.
 */
using UnityEngine;

public class WebsiteButton : MonoBehaviour
{
	public string websiteURL = string.Empty;

	void OnClick()
	{
		Application.OpenURL(websiteURL);
	}
}
