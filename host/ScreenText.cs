// Host: the `screen` command, printing what the screen shows (page, title bar, visible labels and inputs,
// open messages, OnGUI texts, clickable object names), read from the live scene.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class ScreenText
{
	public static void Print(TextWriter output)
	{
		// Only objects active in the hierarchy are read, so inactive pages and hidden messages
		// never reach any section below, and every later search uses this list.
		List<GameObject> live = Engine.AllObjects.Where(go => go.activeInHierarchy).ToList();
		// Find returns the first match in list order, so with several controllers only the first
		// one counts.
		MenuController menu = Find<MenuController>(live);
		StateController states = Find<StateController>(live);
		Page current = states != null ? states.currentPage : null;
		output.WriteLine("scene: " + Application.loadedLevelName + (current != null ? "   page: " + current.name : string.Empty));
		output.WriteLine("quality: " + QualitySettings.names[QualitySettings.GetQualityLevel()]);
		if (menu != null)
		{
			output.WriteLine("title: " + Text(menu.titleLabel));
			output.WriteLine("subtitle: " + Text(menu.subtitleLabel));
		}
		// In a race: the score and the car's speed.
		ScoreCalculator score = Find<ScoreCalculator>(live);
		CarWheelControl car = Find<CarWheelControl>(live);
		// Speed is the velocity magnitude in m/s times 3.6, so 10 m/s prints "36 km/h"; both casts
		// truncate rather than round.
		if (score != null && car != null)
			output.WriteLine("race: score " + (int)score.publicPoints + "   speed " + (int)(car.rigidbody.velocity.magnitude * 3.6f) + " km/h" + (car.isDrifting ? "   drifting" : string.Empty));

		// Messages: queued ones that are open, and the loading page.
		List<GameObject> messages = new List<GameObject>();
		// messages collects root objects; labels under any of them are kept out of the label
		// sections and printed in the messages section instead.
		if (menu != null && menu.extraMessages != null)
			messages.AddRange(menu.extraMessages.Where(m => m != null && m.activeInHierarchy));
		LoadingPage loading = Find<LoadingPage>(live);
		if (loading != null)
			messages.Add(loading.gameObject);

		// skip holds labels printed elsewhere: the title and subtitle above, and each input's own
		// label, whose text would repeat the input value.
		HashSet<UILabel> skip = new HashSet<UILabel>();
		if (menu != null)
		{
			skip.Add(menu.titleLabel);
			skip.Add(menu.subtitleLabel);
		}
		List<string> inputs = new List<string>();
		foreach (GameObject go in live)
		{
			UIInput input = go.GetComponent<UIInput>();
			if (input == null)
				continue;
			inputs.Add(go.name + " = \"" + input.text + "\"");
			if (input.label != null)
				skip.Add(input.label);
		}

		List<string> pageLabels = new List<string>(), otherLabels = new List<string>();
		foreach (GameObject go in live)
		{
			UILabel label = go.GetComponent<UILabel>();
			// Disabled labels and labels that are blank after trimming are left out.
			if (label == null || !label.enabled || skip.Contains(label) || string.IsNullOrEmpty(Text(label).Trim()))
				continue;
			if (messages.Any(m => IsUnder(go.transform, m.transform)))
				continue;
			string line = Owner(go) + ": " + Text(label);
			// Labels under the current page go to page labels; all others, including every label
			// when no page is known, go to other labels.
			if (current != null && IsUnder(go.transform, current.transform))
				pageLabels.Add(line);
			else
				otherLabels.Add(line);
		}
		// Bars (PowerBar) show their fill value, textures with a name (a car logo) that name.
		foreach (GameObject go in live)
		{
			PowerBar bar = go.GetComponent<PowerBar>();
			UITexture tex = go.GetComponent<UITexture>();
			// A bar wins over a texture on the same object; invariant culture makes 0.5 print
			// "0.50" in any locale.
			string shown = bar != null ? "[bar " + bar.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "]"
				: tex != null && tex.mainTexture != null && !string.IsNullOrEmpty(tex.mainTexture.name) ? "[" + tex.mainTexture.name + "]" : null;
			if (shown != null)
				(current != null && IsUnder(go.transform, current.transform) ? pageLabels : otherLabels).Add(go.name + ": " + shown);
		}
		// An empty section prints nothing, not even its title.
		Section(output, "page labels", pageLabels);
		Section(output, "other labels", otherLabels);
		Section(output, "inputs", inputs);

		List<string> open = new List<string>();
		foreach (GameObject m in messages)
		{
			List<string> texts = new List<string>();
			foreach (UILabel label in m.GetComponentsInChildren<UILabel>())
			{
				if (label.enabled && !string.IsNullOrEmpty(Text(label).Trim()))
					texts.Add(Owner(label.gameObject) + ": " + Text(label));
			}
			// A message "Popup" whose button "OK" holds a "Label" reading "Yes" gives "Popup  {
			// OK: Yes }".
			open.Add(m.name + (texts.Count > 0 ? "  { " + string.Join("; ", texts) + " }" : string.Empty));
		}
		Section(output, "messages", open);
		Section(output, "gui", Engine.guiTexts.Select(t => t.Replace("\n", " / ")).ToList());

		// Distinct keeps one entry per name, so repeated object names are listed once.
		List<string> clickable = live.Where(Commands.IsClickable).Select(go => go.name).Distinct().ToList();
		output.WriteLine("clickable: " + string.Join(", ", clickable));
		if (Commands.InputBlocked())
			output.WriteLine("(input blocked: a page transition is running)");
	}

	static void Section(TextWriter output, string title, List<string> lines)
	{
		if (lines.Count == 0)
			return;
		output.WriteLine(title + ":");
		foreach (string line in lines)
			output.WriteLine("  " + line);
	}

	/// <summary>
	/// A linear scan in list order that returns null when no live object has a T.
	/// </summary>
	static T Find<T>(List<GameObject> live) where T : Component
	{
		foreach (GameObject go in live)
		{
			T c = go.GetComponent<T>();
			if (c != null)
				return c;
		}
		return null;
	}

	static string Text(UILabel label)
	{
		// Newlines become " / " so each label stays on one output line; a null label or null text
		// gives an empty string.
		return label == null || label.text == null ? string.Empty : label.text.Replace("\n", " / ");
	}

	/// A button's label ("Label") and its state marks (ButtonStates children) are reported under the button's name.
	static string Owner(GameObject go)
	{
		Transform parent = go.transform.parent;
		// A "Label" child of "BuyButton" is reported as "BuyButton", and so is a "Locked" child
		// when "BuyButton" has ButtonStates.
		if (parent != null && (go.name == "Label" || (parent.GetComponent<ButtonStates>() != null && System.Enum.IsDefined(typeof(ButtonStates.State), go.name))))
			return parent.name;
		// Otherwise a child of a parent that has a Collider and is not named "Anchor" is reported
		// as "Parent/Child", so labels inside clickable objects can be told apart.
		return parent != null && parent.name != "Anchor" && parent.GetComponent<Collider>() != null ? parent.name + "/" + go.name : go.name;
	}

	static bool IsUnder(Transform t, Transform root)
	{
		// The walk starts at t itself, so an object counts as under itself; reaching the top of
		// the hierarchy without meeting root gives false.
		for (; t != null; t = t.parent)
		{
			if (t == root)
				return true;
		}
		return false;
	}
}
