using UnityEngine;
using UnityEngine.UI;

// The Resources prefabs the code loads by name, and the prefabs that scenes hold references to.
public static class Prefabs
{
	public static GameObject Get(string path) { return Resources.Load<GameObject>(path); }

	public static void Register()
	{
		EngineHost.RegisterPrefab("LocalisationManager", () => Build.Add<LocalisationManager>("LocalisationManager").gameObject);
		EngineHost.RegisterPrefab("NotificationRow", () => NotificationRow(false));
		EngineHost.RegisterPrefab("NotificationRowPlus", () => NotificationRow(true));
	}

	static GameObject NotificationRow(bool addPlus)
	{
		NotificationPanelRow row = Build.Add<NotificationPanelRow>("NotificationRow");
		row.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 40);
		row.gameObject.AddComponent<CanvasGroup>();
		row.addPlus = addPlus;
		row.lanrevexShowTime = 4f;
		row.varText = Build.Text("Value", row.transform);
		return row.gameObject;
	}
}
