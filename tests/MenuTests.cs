using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	static string Screens() { return Commands.Show().Split('\n').First(l => l.StartsWith("screens:")); }

	[Fact]
	public void M1_BootShowsLoadingThenMenuMain()
	{
		Program.Register();
		EngineHost.LoadSceneNow("boot");
		EngineHost.Frame();
		Assert.True(Active("LoadingScreen"));
		EngineHost.Run(2f);
		Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal("screens: MenuMainUI", Screens());
		Assert.False(Active("LoadingScreen"));
		Assert.False(AppodealAds.Unity.Api.Appodeal.consent.Value);
	}

	[Fact]
	public void M2_ScreensChangeAndBackReturnsClosingPopupFirst()
	{
		Boot();
		Run("call SettingsButton/ChangeModeButton.ChangeMode");
		Run("wait 0.5");
		Assert.Equal("screens: MenuSettingsUI", Screens());
		Run("call MenuManager.ShowGetCrystalsScreen");
		Run("key Escape");
		Assert.Equal("screens: MenuSettingsUI", Screens());
		Run("key Escape");
		Run("wait 0.5");
		Assert.Equal("screens: MenuMainUI", Screens());
		Assert.False(Active("BackButton"));
	}

	[Fact]
	public void M3_ArmoryCategoryShowsItsListAndMovesTheCamera()
	{
		Boot();
		Run("call ArmoryButton/ChangeModeButton.ChangeMode");
		Run("call VehicleButton/ArmoryTypeButton.ChangeMode");
		Run("wait 1");
		Assert.True(Active("VehicleList"));
		Assert.False(Active("PrimaryList"));
		Assert.True(Active("VehicleList/Item0"));
		Assert.False(Active("VehicleList/Item1"));
		Vector3 vehiclePos = GameObject.Find("CameraPositions/DefaultArmoryVehicle").transform.position;
		Assert.True(Vector3.Distance(Find<GameCamera>().transform.position, vehiclePos) < 0.1f);
		Run("call ArmoryManager.CloseShop");
		Assert.False(Active("VehicleList"));
		Assert.Equal(ArmoryManager.ItemType.Armory, Find<ArmoryManager>().ActiveItemType);
	}

	[Fact]
	public void M4_SelectingAnOwnedItemEquipsAndShowsIt()
	{
		Boot();
		Run("call ArmoryButton/ChangeModeButton.ChangeMode");
		Run("call PlayerModelButton/ArmoryTypeButton.ChangeMode");
		Run("call Item0/ArmoryItemButton.Select");
		Assert.Equal(0, PlayerPrefs.GetInt(ArmoryManager.characterPrefsKey, -1));
		Assert.True(Active("PlayerModelModel0"));
		Run("call SecondaryButton/ArmoryTypeButton.ChangeMode");
		Run("call Item0/ArmoryItemButton.Select");
		Assert.Equal(0, PlayerPrefs.GetInt(ArmoryManager.secondaryWeaponPrefsKey, -1));
		Assert.True(Active("PrimaryModel0"));
	}

	[Fact]
	public void M5_BuyingNeedsLevelAndCrystals()
	{
		Boot();
		Run("call ArmoryButton/ChangeModeButton.ChangeMode");
		Run("call PrimaryButton/ArmoryTypeButton.ChangeMode");
		Run("call Item11/ArmoryItemButton.Select");
		Assert.Equal(Vector2.zero, Find<ArmoryManager>().btnLevelReq.anchoredPosition);

		CurrencyExpManager.ChangeExperienceCount(3000);
		Run("call Item11/ArmoryItemButton.Select");
		Assert.Equal(Vector2.zero, Find<ArmoryManager>().btnBuy.anchoredPosition);
		Run("call ArmoryManager.EquipItem");
		Assert.True(Find<MenuManager>().getCrystalsScreen.ScreenActivated);
		Assert.Equal(1, ItemUnlocksData.GetWeaponData(11).unl);

		CurrencyExpManager.ChangeCurrencyCount(100);
		Run("call ArmoryManager.EquipItem");
		Assert.Equal(2, ItemUnlocksData.GetWeaponData(11).unl);
		Assert.Equal(10, CurrencyExpManager.GetCurrencyCount());
		Assert.Equal(11, PlayerPrefs.GetInt(ArmoryManager.primaryWeaponPrefsKey));
		Assert.Equal("10", TextOf("CrystalCoutText"));
	}

	[Fact]
	public void M6_ModIsBoughtEquippedAndSaved()
	{
		Boot();
		CurrencyExpManager.ChangeCurrencyCount(100);
		Run("call ArmoryButton/ChangeModeButton.ChangeMode");
		Run("call PrimaryButton/ArmoryTypeButton.ChangeMode");
		Run("call Item10/ArmoryItemButton.Select");
		Run("call CustomizeButton/ArmoryTypeButton.ChangeMode");
		Run("call ItemModificationPanel.Activate");
		Run("call WeaponAmmoTypeButton/ItemModificationButton.Activate");
		string damageBefore = TextOf("DamageText");
		Run("call ItemModificationPanel.Swipe true");
		Assert.NotEqual(damageBefore, TextOf("DamageText"));
		Assert.True(Active("PurchaseButton"));
		int price = int.Parse(TextOf("ModPrice"));
		Run("call ItemModificationPanel.UnlockMod");
		Assert.Equal(100 - price, CurrencyExpManager.GetCurrencyCount());
		Assert.Equal(1, ItemUnlocksData.GetWeaponData(10).aa);
		Assert.Equal(2, ItemUnlocksData.GetWeaponData(10).aad[1]);
		Assert.True(Active("Activated"));
	}

	[Fact]
	public void M7_CrystalsAreStoredEncryptedAndNeverBelowZero()
	{
		Boot();
		CurrencyExpManager.ChangeCurrencyCount(5);
		Assert.Equal(5, CurrencyExpManager.GetCurrencyCount());
		Assert.DoesNotContain("5", PlayerPrefs.GetString("networkPingStats"));
		Assert.Equal("5", TextOf("CrystalCoutText"));
		Assert.Equal("+5", Find<NotificationPanelRow>().varText.text);

		CurrencyExpManager.ChangeCurrencyCount(-6);
		Assert.Equal(5, CurrencyExpManager.GetCurrencyCount());
		Assert.Equal("5", TextOf("CrystalCoutText"));
	}

	[Fact]
	public void M8_ExperienceRaisesTheLevelWithNotification()
	{
		Boot();
		Run("call ButtonsListener.AddWxp");
		Run("call ButtonsListener.AddWxp");
		Assert.Equal("2", TextOf("LevelText"));
		Assert.Equal(1, ExperienceVisualizer.GetLevel());
		Assert.Equal("Rank1", Find<ExperienceVisualizer>().rankImage.sprite.name);
		Assert.Equal("NEW LEVEL: 2", Find<NotificationPanelNewLevel>().varText.text);
	}

	[Fact]
	public void M9_OnlyAvailableMissionsCanBeSelected()
	{
		Boot();
		Run("call PlayButton/ChangeModeButton.ChangeMode");
		Run("call LevelButton1/LevelButton.SelectMission");
		Assert.False(Find<LevelButton>("LevelButton1").available);
		Assert.False(Find<LevelButton>("LevelButton1").selectedMark.activeSelf);
		Run("call LevelButton3/LevelButton.SelectMission");
		Assert.True(Find<LevelButton>("LevelButton3").selectedMark.activeSelf);
		Assert.Equal(Find<LevelButton>("LevelButton3").mapCoordsTransform.localPosition, Find<MissionsManager>().markerRectTransform.localPosition);

		PlayerPrefs.SetInt("m0", 1);
		Boot();
		Run("call PlayButton/ChangeModeButton.ChangeMode");
		Assert.True(Find<LevelButton>("LevelButton1").available);
	}

	[Fact]
	public void M11_SettingsAreSavedAppliedAndRestored()
	{
		Boot();
		bool autoAimEvent = true;
		SettingsManager.AutoAimSettingsChangeAction handler = on => autoAimEvent = on;
		SettingsManager.OnAutoAimSettingsChange += handler;
		Run("call SettingsButton/ChangeModeButton.ChangeMode");
		Run("set SoundsVolume 0.5");
		Run("set AutoAim false");
		Run("set GraphicsDropdown MINIMUM");
		SettingsManager.OnAutoAimSettingsChange -= handler;
		Assert.False(autoAimEvent);
		float mixerVolume;
		Find<SettingsManager>().masterMixer.GetFloat("soundsVol", out mixerVolume);
		Assert.Equal(-6.02f, mixerVolume, 2);

		Boot();
		Run("call SettingsButton/ChangeModeButton.ChangeMode");
		Assert.Equal(0.5f, Find<SettingsManager>().volumeSoundsSlider.value);
		Assert.False(SettingsManager.enableAutoAim);
		Assert.Equal(0, SettingsManager.graphicsQualityLevel);
	}

	[Fact]
	public void M12_TaggedTextsAreTranslatedWithEnglishFallback()
	{
		Boot();
		Run("call PlayButton/ChangeModeButton.ChangeMode");
		Assert.Equal("BACK", TextOf("BackText"));
		Assert.Equal("First contact", Find<Text>("Mission0").text);
		Assert.Equal(string.Empty, LocalisationManager.Translate("NoSuchKey"));
	}

	[Fact]
	public void M13_UnlocksAndModsLastToTheNextRun()
	{
		Boot();
		ItemUnlocksData.UnlockItem(ItemUnlocksData.ItemType.Drone, 1);
		ItemUnlocksData.UnlockMod(ItemUnlocksData.ItemType.Weapon, ItemUnlocksData.ModType.WeaponLaserSight, 10, 1, 3);
		Boot();
		Assert.Equal(2, ItemUnlocksData.GetDroneData(1).unl);
		Assert.Equal(1, ItemUnlocksData.GetWeaponData(10).ls);
	}

	[Fact]
	public void M14_CloudSaveNeedsSignInAndRestoresData()
	{
		Boot();
		Run("call MenuManager.SaveGameInCloud");
		Assert.True(Find<MenuManager>().loginGooglePlayScreen.ScreenActivated);
		Run("call SignInButton/Button.Press");
		Assert.True(Social.localUser.authenticated);
		ItemUnlocksData.UnlockItem(ItemUnlocksData.ItemType.Weapon, 11);
		CurrencyExpManager.ChangeExperienceCount(5000);
		Run("call ButtonsListener.SaveGame");

		PlayerPrefs.DeleteAll();
		Boot();
		Assert.Equal(0, ExperienceVisualizer.GetLevel());
		Run("call ButtonsListener.GPsignIn true");
		Run("call ButtonsListener.LoadGame");
		Assert.Equal(2, ItemUnlocksData.GetWeaponData(11).unl);
		Assert.Equal(1, ExperienceVisualizer.GetLevel());

		Run("call ButtonsListener.GPsignOut");
		Run("call MenuManager.ShowLeaderboard");
		Assert.True(GooglePGSHelper.ShowLeaderboardAfterLogin);
	}

	[Fact]
	public void M15_StorePricesShownAndUnpaidPurchaseGivesNothing()
	{
		Boot();
		Run("call SupportButton/ChangeModeButton.ChangeMode");
		Run("wait 0.2");
		Assert.Equal("$0.99", Find<PriceHelper>().GetComponent<Text>().text);
		Run("call PurchasesManager.BuyProduct com.cyteno.tpsgame.50gold");
		Assert.Equal(0, CurrencyExpManager.GetCurrencyCount());

		UnityEngine.Purchasing.UnityPurchasing.PayNextPurchase();
		Run("call PurchasesManager.BuyProduct com.cyteno.tpsgame.50gold");
		Assert.Equal(0, CurrencyExpManager.GetCurrencyCount());
	}

	[Fact]
	public void M16_FinishedVideoGivesOneCrystal()
	{
		Boot();
		Run("call SupportButton/ChangeModeButton.ChangeMode");
		Run("wait 0.2");
		Assert.False(Find<AdLoadingPanel>().loadingPanel.activeSelf);
		Run("call MenuManager.ShowAd rewarded");
		Assert.Equal(1, CurrencyExpManager.GetCurrencyCount());
	}

	[Fact]
	public void M17_ConsentIsSavedAndPassedAtNextBoot()
	{
		Boot();
		Run("call GDPRmanager.ShowGDPRconsentDialogInstance");
		Assert.True(Active("GDPRconsentMain"));
		Run("call GDPRmanager.GDPRaccepted");
		Assert.Equal(2, PlayerPrefs.GetInt(GDPRmanager.GDPRConsentKey));
		Boot();
		Assert.True(AppodealAds.Unity.Api.Appodeal.consent.Value);
		Run("call GDPRmanager.ShowGDPRconsentDialogInstance");
		Assert.False(Active("GDPRconsentMain"));
	}

	[Fact]
	public void M18_NotificationRowIsShownThenGone()
	{
		Boot();
		NotificationsManager.ShowNotification(NotificationsManager.NotificationType.DataSaved, "saved");
		Transform rows = Find<NotificationsManager>().notificationsRowsPanel;
		Assert.Equal("saved", rows.GetChild(0).GetComponent<NotificationPanelRow>().varText.text);
		EngineHost.Run(2f);
		Assert.True(rows.GetChild(0).GetComponent<CanvasGroup>().alpha > 0.9f);
		EngineHost.Run(3f);
		Assert.Equal(0, rows.childCount);
	}

	[Fact]
	public void M19_PopupsShowAndExitQuits()
	{
		Boot();
		Run("call MenuManager.ShowPlayerStatsScreen");
		Assert.True(Find<MenuManager>().playerStatsScreen.ScreenActivated);
		Run("call MenuManager.Rate");
		Run("call MenuManager.exit");
		Assert.True(EngineHost.QuitRequested);
		Assert.Equal(1, PlayerPrefs.GetInt("GetSplash"));
	}

	[Fact]
	public void M20_PlayerNameIsSavedAndGivenToPhoton()
	{
		Boot();
		Run("call SettingsButton/ChangeModeButton.ChangeMode");
		Run("set PlayerNameInput Rex");
		Assert.Equal("Rex", PlayerPrefs.GetString("PlayerName"));
		Assert.Equal("Rex", PhotonNetwork.player.NickName);
		Assert.Equal("Rex", TextOf("PlayerName"));
	}
}
