using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

// The typed commands: what a player's touch on the controls the screens show, or a key press, does.
public static class Commands
{
	/// <summary>Runs one command line and returns what it prints.</summary>
	public static string Run(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return "";
		string result;
		switch (words[0])
		{
			case "press": Press(words[1], words.Length > 2 ? Parse<int>(words[2]) : 0); result = ""; break;
			case "set": result = Set(words[1], string.Join(" ", words.Skip(2))); break;
			case "axis": CrossPlatformInputManager.SetAxis(words[1], Parse<float>(words[2])); result = ""; break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); result = ""; break;
			case "touch": Touch(words[1], Parse<float>(words[2]), Parse<float>(words[3])); result = ""; break;
			case "release": Release(words[1]); result = ""; break;
			case "wait": EngineHost.Run(Parse<float>(words[1])); return "";
			case "show": return Show();
			default: throw new ArgumentException("unknown command " + words[0]);
		}
		EngineHost.Frame();
		return result;
	}

	static T Parse<T>(string s) { return (T)System.Convert.ChangeType(s, typeof(T), CultureInfo.InvariantCulture); }

	/// <summary>The index-th control of that name (or path end) that a finger reaches, in scene order.</summary>
	static T Reachable<T>(string path, int index = 0) where T : Selectable
	{
		string[] names = path.Split('/');
		T[] found = UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.interactable && EngineHost.Reachable(c.gameObject) && Named(c.transform, names)).ToArray();
		if (index >= found.Length) throw new ArgumentException("no " + typeof(T).Name + " " + path + (index > 0 ? " " + index : "") + " that a finger reaches");
		return found[index];
	}

	static bool Named(Transform t, string[] names)
	{
		for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
			if (t == null || t.name != names[i]) return false;
		return true;
	}

	/// <summary>press Name [index]: a tap on the button; it runs what the scene wired to its click.</summary>
	static void Press(string path, int index)
	{
		Reachable<Button>(path, index).Press();
	}

	/// <summary>set Object value: sets the control and raises its event.</summary>
	static string Set(string name, string value)
	{
		Selectable control = Reachable<Selectable>(name);
		if (control is Slider slider) slider.value = Parse<float>(value);
		else if (control is Toggle toggle) toggle.isOn = Parse<bool>(value);
		else if (control is Dropdown dropdown)
		{
			int index = dropdown.options.FindIndex(o => o.text == value);
			dropdown.value = index >= 0 ? index : Parse<int>(value);
		}
		else if (control is InputField input) input.EndEdit(value);
		else throw new ArgumentException(name + " is no slider, toggle, dropdown or input field");
		return "";
	}

	static GameObject Active(string name)
	{
		GameObject go = GameObject.Find(name);
		return go != null && EngineHost.Reachable(go) ? go : throw new ArgumentException("no " + name + " that a finger reaches");
	}

	/// <summary>touch Object dx dy: a finger goes down on the control and drags by (dx, dy), held.</summary>
	static void Touch(string name, float dx, float dy)
	{
		GameObject go = Active(name);
		Vector2 start = go.transform.position;
		EngineHost.PointerDown(go, start);
		EngineHost.PointerDrag(go, start + new Vector2(dx, dy));
	}

	/// <summary>release Object: the finger lifts where it is.</summary>
	static void Release(string name)
	{
		EngineHost.PointerUp(Active(name), Input.mousePosition);
	}

	/// <summary>The active scene, the active UI screens and the text of every active Text.</summary>
	public static string Show()
	{
		var sb = new StringBuilder();
		sb.AppendLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		IEnumerable<string> screens = UnityEngine.Object.FindObjectsOfType<UIScreen>().Where(s => s.ScreenActivated).Select(s => s.screenType.ToString())
			.Concat(UnityEngine.Object.FindObjectsOfType<UISingleScreenBase>().Where(s => s.ScreenActivated).Select(s => s.name));
		sb.AppendLine("screens: " + string.Join(", ", screens));
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
			if (!string.IsNullOrEmpty(text.text)) sb.AppendLine("  " + text.name + ": " + text.text.Replace("\n", " "));
		foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
			sb.AppendLine("  " + (slider.transform.parent != null ? slider.transform.parent.name + "/" : "") + slider.name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + " of " + slider.maxValue.ToString("0.##", CultureInfo.InvariantCulture));
		return sb.ToString();
	}
}
