using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

// The typed commands: what a player's touch, an inspector-wired button or a key press does.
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
			case "call": result = Call(words[1], words.Skip(2).ToArray()); break;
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

	static Type FindType(string name)
	{
		return typeof(MenuManager).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes())
			.FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
			?? throw new ArgumentException("no component type " + name);
	}

	/// <summary>call [Object/]Component.Method args: calls the public method on the active component.</summary>
	static string Call(string target, string[] args)
	{
		string objectName = null;
		int slash = target.LastIndexOf('/');
		if (slash >= 0)
		{
			objectName = target.Substring(0, slash);
			target = target.Substring(slash + 1);
		}
		int dot = target.LastIndexOf('.');
		Type type = FindType(target.Substring(0, dot));
		string methodName = target.Substring(dot + 1);
		Component component = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>()
			.FirstOrDefault(c => objectName == null || c.gameObject.name == objectName)
			?? throw new ArgumentException("no active " + type.Name + (objectName == null ? "" : " on " + objectName));
		// The first overload whose parameters take the arguments.
		foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.Where(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length))
		{
			ParameterInfo[] ps = method.GetParameters();
			object[] values = new object[ps.Length];
			try
			{
				for (int i = 0; i < ps.Length; i++)
					values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException)
			{
				continue;
			}
			object result = method.Invoke(method.IsStatic ? null : component, values);
			return result == null ? "" : result + "\n";
		}
		throw new ArgumentException("no method " + methodName + " that takes " + string.Join(" ", args));
	}

	static object Convert(string s, Type type)
	{
		if (type.IsEnum) return Enum.Parse(type, s, true);
		if (type == typeof(string)) return s;
		return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
	}

	/// <summary>set Object value: sets the control and raises its event.</summary>
	static string Set(string name, string value)
	{
		GameObject go = Active(name);
		Slider slider = go.GetComponent<Slider>();
		Toggle toggle = go.GetComponent<Toggle>();
		Dropdown dropdown = go.GetComponent<Dropdown>();
		InputField input = go.GetComponent<InputField>();
		if (slider != null) slider.value = Parse<float>(value);
		else if (toggle != null) toggle.isOn = Parse<bool>(value);
		else if (dropdown != null)
		{
			int index = dropdown.options.FindIndex(o => o.text == value);
			dropdown.value = index >= 0 ? index : Parse<int>(value);
		}
		else if (input != null) input.EndEdit(value);
		else throw new ArgumentException(name + " is no slider, toggle, dropdown or input field");
		return "";
	}

	static GameObject Active(string name) { return GameObject.Find(name) ?? throw new ArgumentException("no active object " + name); }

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
		return sb.ToString();
	}
}
