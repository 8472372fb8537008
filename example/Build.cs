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

	// Art is a blank placeholder.
	public static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}
}
