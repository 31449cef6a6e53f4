// Host: the typed commands a player gives (one a line), executed through the engine stand-in's input and message API.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Commands
{
	/// Longest real time a command waits for a page transition, the loading page or a scene load to finish.
	public static float settleTimeout = 20f;

	/// Runs one command line and the frames after it; returns false for `quit`.
	public static bool Execute(string line, TextWriter output)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return true;
		string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : string.Empty;
		switch (words[0].ToLowerInvariant())
		{
			case "click":
				if (Deliver(rest, "OnClick", null, output))
					Settle();
				break;
			case "press":
				if (words.Length == 3 && Deliver(words[1], "OnPress", words[2] == "down", output))
					Settle();
				else if (words.Length != 3)
					output.WriteLine("usage: press NAME down|up");
				break;
			case "type":
				Type(words.Length > 1 ? words[1] : string.Empty, words.Length > 2 ? rest.Substring(words[1].Length).Trim() : string.Empty, output);
				break;
			case "key":
				KeyCode key;
				if (Enum.TryParse(rest, true, out key))
				{
					Engine.PressKey(key);
					Settle();
				}
				else
					output.WriteLine("unknown key: " + rest);
				break;
			case "gui":
				// `screen` prints a two-line button text with " / " between the lines.
				string text = Engine.guiTexts.Contains(rest) ? rest : rest.Replace(" / ", "\n");
				if (!Engine.guiTexts.Contains(text))
				{
					output.WriteLine("no OnGUI button '" + rest + "' on the screen");
					break;
				}
				Engine.ClickGUI(text);
				Settle();
				break;
			case "touch":
				Engine.Touch(Int(words, 1), new Vector2(Float(words, 2), Float(words, 3)));
				Engine.Step();
				break;
			case "untouch":
				Engine.Untouch(Int(words, 1));
				Engine.Step();
				break;
			case "tilt":
				Engine.acceleration = new Vector3(Float(words, 1), Engine.acceleration.y, Engine.acceleration.z);
				Engine.Step();
				break;
			case "push":
				Push(output);
				break;
			case "pause":
				Engine.SendToAll("OnApplicationPause", true);
				Engine.SendToAll("OnApplicationFocus", false);
				Engine.Step();
				break;
			case "resume":
				Engine.SendToAll("OnApplicationPause", false);
				Engine.SendToAll("OnApplicationFocus", true);
				Settle();
				break;
			case "wait":
				Engine.Run(Float(words, 1));
				break;
			case "screen":
				ScreenText.Print(output);
				break;
			case "quit":
				Engine.SendToAll("OnApplicationQuit", null);
				return false;
			default:
				output.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	/// Runs a few frames, then on until nothing is moving or loading (page tween, loading page, scene load).
	public static void Settle()
	{
		Engine.Run(0.3f);
		DateTime end = DateTime.UtcNow.AddSeconds(settleTimeout);
		while (Busy() && DateTime.UtcNow < end)
			Engine.Step();
		Engine.Run(0.1f);
	}

	/// A page transition (the "Anchor" collider blocks input) or the loading page is up.
	public static bool Busy()
	{
		if (InputBlocked())
			return true;
		LoadingPage page = Utils.FindSceneObject<LoadingPage>(true);
		return page != null && page.gameObject.activeInHierarchy;
	}

	/// NGUI delivers nothing while the full-screen "Anchor" collider is on (a page transition runs).
	public static bool InputBlocked()
	{
		foreach (GameObject go in Engine.AllObjects)
		{
			if (go.name == "Anchor" && go.activeInHierarchy && go.GetComponent<Collider>() != null && go.GetComponent<Collider>().enabled)
				return true;
		}
		return false;
	}

	/// The active object NAME with an enabled collider under the UI, as NGUI's raycast would hit it.
	public static GameObject FindClickable(string name)
	{
		GameObject found = null;
		foreach (GameObject go in Engine.AllObjects)
		{
			if (go.name == name && IsClickable(go))
				found = go;	// the latest made wins: a message opened last lies on top
		}
		return found;
	}

	/// A widget NGUI's event camera can hit: active, an enabled collider, under the UI root or camera.
	public static bool IsClickable(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		if (!go.activeInHierarchy || c == null || !c.enabled || go.name == "Anchor")
			return false;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.GetComponent<UIRoot>() != null || t.GetComponent<UICamera>() != null)
				return true;
		}
		return false;
	}

	static bool Deliver(string name, string message, object arg, TextWriter output)
	{
		if (InputBlocked())
		{
			output.WriteLine("busy: a page transition is running");
			return false;
		}
		GameObject go = FindClickable(name);
		// A touch on no widget goes to NGUI's fall-through object (the garage car's turntable).
		if (go == null && UICamera.fallThrough != null && UICamera.fallThrough.name == name && UICamera.fallThrough.activeInHierarchy)
			go = UICamera.fallThrough;
		if (go == null)
		{
			output.WriteLine("nothing to click named '" + name + "' on the screen");
			return false;
		}
		// A widget of its own lying in front of it (a child with a collider, nearer the camera) takes the tap.
		foreach (Transform child in go.transform)
		{
			if (IsClickable(child.gameObject) && child.localPosition.z < 0)
				go = child.gameObject;
		}
		// A tap, as NGUI delivers it: press, release, then click.
		if (arg == null)
		{
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
		else
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	static void Type(string name, string text, TextWriter output)
	{
		UIInput input = null;
		UISlider slider = null;
		foreach (GameObject go in Engine.AllObjects)
		{
			if (go.name != name || !go.activeInHierarchy)
				continue;
			if (go.GetComponent<UIInput>() != null)
				input = go.GetComponent<UIInput>();
			if (go.GetComponent<UISlider>() != null)
				slider = go.GetComponent<UISlider>();
		}
		if (input != null)
			input.text = text;
		// A slider is dragged to the value (0..1).
		else if (slider != null)
			slider.sliderValue = float.Parse(text, CultureInfo.InvariantCulture);
		// An OnGUI slider (debug screens) is known by the label drawn before it, e.g. "Steering: ".
		else if (Engine.guiTexts.Exists(t => t.Trim().TrimEnd(':') == name))
			Engine.SetGUISlider(name, float.Parse(text, CultureInfo.InvariantCulture));
		else
		{
			output.WriteLine("no input named '" + name + "' on the screen");
			return;
		}
		Engine.Step();
	}

	/// A push message arrives: the ECPN plugin raises pushReceived, which PushWrapper polls.
	static void Push(TextWriter output)
	{
		ECPNManager ecpn = Utils.FindSceneObject<ECPNManager>(true);
		if (ecpn == null)
		{
			output.WriteLine("no push receiver in this scene");
			return;
		}
		ecpn.pushReceived = true;
		Settle();
	}

	static int Int(string[] words, int i)
	{
		return words.Length > i ? int.Parse(words[i], CultureInfo.InvariantCulture) : 0;
	}

	static float Float(string[] words, int i)
	{
		return words.Length > i ? float.Parse(words[i], CultureInfo.InvariantCulture) : 0f;
	}
}
