using UnityEngine;
using UnityEngine.UI;

// Small helpers that make the objects a scene or prefab needs: what the editor's inspector does.
public static class Build
{
	public static GameObject Object(string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
	{
		return Object(name, parent, active).AddComponent<T>();
	}

	public static RectTransform Rect(string name, Transform parent = null, bool active = true)
	{
		return Object(name, parent, active).AddComponent<RectTransform>();
	}

	public static Text Text(string name, Transform parent, string text = "", bool translatable = false)
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		if (translatable) t.gameObject.tag = "TranslatableText";
		return t;
	}

	public static Image Image(string name, Transform parent, bool active = true)
	{
		Image i = Add<Image>(name, parent, active);
		i.sprite = Sprite(name);
		return i;
	}

	/// <summary>A button whose click (wired in the inspector in the editor) calls the action.</summary>
	public static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
	{
		return AddButton(Object(name, parent), onClick);
	}

	public static Button AddButton(GameObject go, UnityEngine.Events.UnityAction onClick)
	{
		Button button = go.AddComponent<Button>();
		go.AddComponent<Image>();
		if (onClick != null) button.onClick.AddListener(onClick);
		return button;
	}

	// Art is a blank placeholder.
	public static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}
}
