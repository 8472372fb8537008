using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	public MenuTests() { Program.Register(); }

	[Fact]
	public void M18_NotificationRowIsShownThenGone()
	{
		NotificationsManager nm = MenuParts.Notifications(null);
		NotificationsManager.ShowNotification(NotificationsManager.NotificationType.PlusCrystal, "+5");
		Assert.Equal(1, nm.notificationsRowsPanel.childCount);
		Assert.Equal("+5", nm.notificationsRowsPanel.GetChild(0).GetComponent<NotificationPanelRow>().varText.text);
		EngineHost.Run(2f);
		Assert.True(nm.notificationsRowsPanel.GetChild(0).GetComponent<CanvasGroup>().alpha > 0.9f);
		EngineHost.Run(3f);
		Assert.Equal(0, nm.notificationsRowsPanel.childCount);
	}
}
