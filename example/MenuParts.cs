using UnityEngine;
using UnityEngine.UI;

// The menu scene's parts, each with the fields and children its code reads.
public static class MenuParts
{
	public static NotificationsManager Notifications(Transform parent)
	{
		NotificationsManager nm = Build.Add<NotificationsManager>("NotificationsManager", parent);
		nm.notificationsRowsPanel = Build.Rect("NotificationsRows", nm.transform);
		nm.notificationsScreenPanel = Build.Rect("NotificationsScreen", nm.transform);
		nm.wavePanel = Prefabs.Get("NotificationRow");
		nm.waveBossPanel = Prefabs.Get("NotificationRow");
		nm.minusCrystal = Prefabs.Get("NotificationRow");
		nm.plusCrystal = Prefabs.Get("NotificationRowPlus");
		nm.missionComplete = Prefabs.Get("NotificationRow");
		nm.dataSaved = Prefabs.Get("NotificationRow");
		nm.GPError = Prefabs.Get("NotificationRow");
		nm.redPanel = Prefabs.Get("NotificationRow");
		nm.bluePanel = Prefabs.Get("NotificationRow");
		nm.baseUnderAttackPanel = Prefabs.Get("NotificationRow");
		nm.newLevelPanel = Prefabs.Get("NotificationNewLevel");
		return nm;
	}
}
