// Stand-in for NGUI's widgets and input components (UIWidget, UILabel, UISprite, UITexture, UIInput, UISlider,
// UIRoot, UIPanel, UICamera, UIButtonSound, UIButtonMessage): plain holders of what the code sets, no drawing.
using UnityEngine;

/// <summary>Base of the drawn widgets: only the tint colour.</summary>
public abstract class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

/// <summary>A text widget; disabling the component hides it.</summary>
public class UILabel : UIWidget
{
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

/// <summary>A text input: the typed text is shown on its label. The host types by setting text.</summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;
	string mText = "";

	void Awake()
	{
		if (label == null) label = GetComponentInChildren<UILabel>();
	}

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; if (label != null) label.text = mText; }
	}
}

/// <summary>A 0..1 slider; onValueChange and eventReceiver's functionName hear every change (and the start value).</summary>
public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);
	public OnValueChange onValueChange;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set { value = Mathf.Clamp01(value); if (value == rawValue) return; rawValue = value; Notify(); }
	}

	void Start() { Notify(); }

	void Notify()
	{
		if (onValueChange != null) onValueChange(rawValue);
		if (eventReceiver != null) eventReceiver.SendMessage(functionName, rawValue, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIRoot : MonoBehaviour { }

/// <summary>A group of widgets; alpha fades the whole panel.</summary>
public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}

/// <summary>The UI camera: events that hit no widget go to fallThrough.</summary>
public class UICamera : MonoBehaviour
{
	public bool allowMultiTouch = true;
	public static GameObject fallThrough;
}

/// <summary>Plays a click sound in NGUI; silent here.</summary>
public class UIButtonSound : MonoBehaviour { }

/// <summary>Sends functionName to target (or this object) when clicked or pressed, as scene buttons are wired.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress }
	public Trigger trigger = Trigger.OnClick;
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && isPressed && trigger == Trigger.OnPress) Send();
	}

	void Send()
	{
		(target != null ? target : gameObject).SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
	}
}
