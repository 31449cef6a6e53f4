/*
 * Shows the listed buttons and the plain Facebook sprites while the menu reports no login, and
 * hides them and switches to the "-Disabled" sprites otherwise. The state is checked again at
 * start, on each enable and every frame.
 */
using UnityEngine;

public class ToggleFacebookButton : MonoBehaviour 
{
    public GameObject[] buttons;
    public UISprite buttonEnglish;
    public UISprite buttonArabic;
    public UISprite buttonFrench;

    private MenuController menu;

	// Use this for initialization
	void Start () 
    {
		if (menu == null)
			menu = Utils.FindSceneObject<MenuController>();

        Toggle();
	}
    void OnEnable()
    {
		if (menu == null)
			menu = Utils.FindSceneObject<MenuController>();

        Toggle();
    }
	void Update ()
    {
        Toggle();
	}

    private void Toggle()
    {
        bool loggedOut = !menu.GetLoginStatus();

        foreach (GameObject button in buttons)
            button.SetActive(loggedOut);

        buttonEnglish.spriteName = "Page06-Facebook-NextEvent" + (loggedOut?string.Empty:"-Disabled");
        buttonArabic.spriteName = "Page06a-Facebook-NextEvent" + (loggedOut ? string.Empty : "-Disabled");
        buttonFrench.spriteName = "Page06f-Facebook-NextEvent" + (loggedOut ? string.Empty : "-Disabled");
    }
    /// <summary>
    /// Only logs an error when any of the three localized sprites is unassigned; it does not stop
    /// anything else.
    /// </summary>
    public void Validate()
    {
        if(buttonEnglish == null || buttonArabic == null || buttonFrench == null)
            Debug.LogError("Localization is not set on " + this.name, this);
    }
}
