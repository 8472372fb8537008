/*
 * Drives the menu scene through the shared test harness. Each test boots, sends scripted commands
 * such as press, key, wait and set through Run, then asserts on scene objects, PlayerPrefs and the
 * static managers. Screens pulls the "screens:" line out of Commands.Show, so the set of open
 * screens can be compared as one string. Several tests call Boot a second time to check that state
 * saved to PlayerPrefs comes back after a restart, while the scene objects are built anew.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// First throws if Show prints no line starting with "screens:", so a missing screen list fails
	/// the test instead of comparing against null.
	/// </summary>
	static string Screens() { return Commands.Show().Split('\n').First(l => l.StartsWith("screens:")); }

	[Fact]
	public void M1_BootShowsLoadingThenMenuMain()
	{
		// Registration has to come before the boot scene loads. One Frame is enough for the
		// loading screen to appear, and two seconds of run time let the menu scene take over.
		Program.Register();
		EngineHost.LoadSceneNow("boot");
		EngineHost.Frame();
		Assert.True(Active("LoadingScreen"));
		EngineHost.Run(2f);
		Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal("screens: MenuMainUI, GDPRconsentMain", Screens());
		Assert.False(Active("LoadingScreen"));
		// On a first boot no consent choice is saved yet, so the ad SDK is handed false; M17
		// checks the saved-yes case.
		Assert.False(AppodealAds.Unity.Api.Appodeal.consent.Value);
	}

	[Fact]
	public void M2_ScreensChangeAndBackReturnsClosingPopupFirst()
	{
		Boot();
		// Dismisses the consent popup that a first boot shows over the main menu (see M1), so the
		// later presses reach the main screen.
		Run("press NoButton");
		Run("press GetCrystalsButton");
		Assert.True(Active("BackButton"));
		// Escape closes the open popup rather than leaving the main screen, and the half-second
		// wait lets its fade finish before the list is read.
		Run("key Escape");
		Run("wait 0.5");
		Assert.False(Find<MenuManager>().getCrystalsScreen.ScreenActivated);
		Assert.Equal("screens: MenuMainUI", Screens());
		Run("press SettingsButton");
		Run("wait 0.5");
		Assert.Equal("screens: MenuSettingsUI", Screens());
		Run("press BackButton");
		Run("wait 0.5");
		Assert.Equal("screens: MenuMainUI", Screens());
		Assert.False(Active("BackButton"));

		// A popup opened again while it still fades out stays open.
		Run("press GetCrystalsButton");
		// After 0.05 s the popup is still mid-fade when it is pressed again. activeSelf is checked
		// because a finished fade-out would switch the GameObject off.
		Run("key Escape");
		Run("wait 0.05");
		Run("press GetCrystalsButton");
		Run("wait 0.5");
		Assert.True(Find<MenuManager>().getCrystalsScreen.gameObject.activeSelf);
	}

	[Fact]
	public void M3_ArmoryCategoryShowsItsListAndMovesTheCamera()
	{
		Boot();
		Run("press ArmoryButton");
		Run("press VehicleButton");
		// The one-second wait gives the camera time to reach the vehicle camera point, checked
		// within 0.1 units.
		Run("wait 1");
		Assert.True(Active("VehicleList"));
		Assert.False(Active("PrimaryList"));
		Assert.True(Active("VehicleList/Item0"));
		Assert.False(Active("VehicleList/Item1"));
		Vector3 vehiclePos = GameObject.Find("CameraPositions/DefaultArmoryVehicle").transform.position;
		Assert.True(Vector3.Distance(Find<GameCamera>().transform.position, vehiclePos) < 0.1f);
		// Closing the category list drops the armory back to its Armory item type.
		Run("press CloseShopButton");
		Assert.False(Active("VehicleList"));
		Assert.Equal(ArmoryManager.ItemType.Armory, Find<ArmoryManager>().ActiveItemType);
	}

	[Fact]
	public void M4_SelectingAnOwnedItemEquipsAndShowsIt()
	{
		Boot();
		Run("press ArmoryButton");
		Run("press PlayerModelButton");
		Run("press Item0");
		// The default of -1 makes a stored 0 prove that the key was written, not merely absent.
		Assert.Equal(0, PlayerPrefs.GetInt(ArmoryManager.characterPrefsKey, -1));
		Assert.True(Active("PlayerModelModel0"));
		Run("press SecondaryButton");
		Run("press Item0");
		Assert.Equal(0, PlayerPrefs.GetInt(ArmoryManager.secondaryWeaponPrefsKey, -1));
		Assert.True(Active("PrimaryModel0"));
	}

	[Fact]
	public void M5_BuyingNeedsLevelAndCrystals()
	{
		Boot();
		CurrencyExpManager.ChangeCurrencyCount(100);
		Run("press ArmoryButton");
		Run("press PrimaryButton");
		// Item 11 needs a higher level. The level-requirement button sitting at the zero anchored
		// position means it is the one shown, so the buy is refused: unl stays 1 and the 100
		// crystals are untouched.
		Run("press Item11");
		Assert.Equal(Vector2.zero, Find<ArmoryManager>().btnLevelReq.anchoredPosition);
		Refused("press BuyButton");
		Assert.Equal(1, ItemUnlocksData.GetWeaponData(11).unl);
		Assert.Equal(100, CurrencyExpManager.GetCurrencyCount());

		// This leaves 10 crystals. Two experience presses raise the level to 1 (as in M8), and the
		// item is selected again so its buttons refresh to show the buy button.
		CurrencyExpManager.ChangeCurrencyCount(-90);
		Run("press AddWxpButton");
		Run("press AddWxpButton");
		Run("press Item11");
		Assert.Equal(Vector2.zero, Find<ArmoryManager>().btnBuy.anchoredPosition);
		// With 10 crystals against a price of 25, buying opens the get-crystals screen and leaves
		// the item locked.
		Run("press BuyButton");
		Assert.True(Find<MenuManager>().getCrystalsScreen.ScreenActivated);
		Assert.Equal(1, ItemUnlocksData.GetWeaponData(11).unl);

		// Topping up to 100 closes the get-crystals screen on its own. The buy then costs 25 (100
		// to 75), sets unl to 2, equips weapon 11 as primary and updates the HUD count.
		CurrencyExpManager.ChangeCurrencyCount(90);
		Assert.False(Find<MenuManager>().getCrystalsScreen.ScreenActivated);
		Run("press BuyButton");
		Assert.Equal(2, ItemUnlocksData.GetWeaponData(11).unl);
		Assert.Equal(75, CurrencyExpManager.GetCurrencyCount());
		Assert.Equal(11, PlayerPrefs.GetInt(ArmoryManager.primaryWeaponPrefsKey));
		Assert.Equal("75", TextOf("CrystalCoutText"));
	}

	[Fact]
	public void M6_ModIsBoughtEquippedAndSaved()
	{
		Boot();
		CurrencyExpManager.ChangeCurrencyCount(100);
		Run("press ArmoryButton");
		Run("press PrimaryButton");
		Run("press Item10");
		Run("press CustomizeButton");
		Run("press WeaponAmmoTypeButton");
		// Swiping to the next ammo type changes both the shown damage and the bullet prefab on the
		// displayed weapon model, before anything is paid.
		string damageBefore = TextOf("DamageText");
		Run("press SwipeRight");
		Assert.NotEqual(damageBefore, TextOf("DamageText"));
		Assert.Equal("BulletFastFire", Find<ShooterBullet>("PrimaryModel10").bulletPrefab.name);
		Assert.True(Active("PurchaseButton"));
		int price = int.Parse(TextOf("ModPrice"));
		// The price is read from the screen, so the expected balance follows whatever the mod
		// costs, e.g. 100 - 25 = 75.
		Run("press PurchaseButton");
		Assert.Equal(100 - price, CurrencyExpManager.GetCurrencyCount());
		Assert.Equal(1, ItemUnlocksData.GetWeaponData(10).aa);
		Assert.Equal(2, ItemUnlocksData.GetWeaponData(10).aad[1]);
		Assert.True(Active("Activated"));

		// Mechs, drones and vehicles take their paints from their own tables.
		foreach (var (category, paint) in new[] { ("PlayerModel", "Mech"), ("SuppotDrone", "Drone"), ("Vehicle", "Vehicle") })
		{
			// Each pass returns to the category buttons first, so the next category's list and
			// customize screen are opened fresh.
			Run("press CloseShopButton");
			Run("press " + category + "Button");
			Run("press Item0");
			Run("press CustomizeButton");
			// The mech's paint button is named CharacterMaterialButton, while drone and vehicle
			// use their paint word plus MaterialButton.
			Assert.Equal(paint + "Paint0", TextOf(paint == "Mech" ? "CharacterMaterialButton/ModName" : paint + "MaterialButton/ModName"));
		}
	}

	[Fact]
	public void M7_M16_FinishedVideoGivesACrystalStoredEncryptedAndNeverBelowZero()
	{
		Boot();
		Run("press SupportButton");
		Run("wait 0.2");
		Assert.False(Find<AdLoadingPanel>().loadingPanel.activeSelf);
		Run("press WatchVideoButton");
		// One watched video grants exactly one crystal. The value stored under its pref key is not
		// the plain text "1", and both the HUD and the notification row show the gain.
		Assert.Equal(1, CurrencyExpManager.GetCurrencyCount());
		Assert.NotEqual("1", PlayerPrefs.GetString("networkPingStats"));
		Assert.Equal("1", TextOf("CrystalCoutText"));
		Assert.Equal("+1", Find<NotificationPanelRow>().varText.text);

		// Taking 2 from 1 would give -1. The count stays at 1, not 0, so the change is refused
		// whole instead of clamped, and a reboot still reads 1.
		CurrencyExpManager.ChangeCurrencyCount(-2);
		Assert.Equal(1, CurrencyExpManager.GetCurrencyCount());
		Assert.Equal("1", TextOf("CrystalCoutText"));
		Boot();
		Assert.Equal(1, CurrencyExpManager.GetCurrencyCount());
	}

	[Fact]
	public void M8_ExperienceRaisesTheLevelWithNotification()
	{
		Boot();
		Run("press AddWxpButton");
		Run("press AddWxpButton");
		// The label shows the level one higher than GetLevel returns: after two presses the text
		// is "2" while GetLevel gives 1, and the rank sprite follows the lower number.
		Assert.Equal("2", TextOf("LevelText"));
		Assert.Equal(1, ExperienceVisualizer.GetLevel());
		Assert.Equal("Rank1", Find<ExperienceVisualizer>().rankImage.sprite.name);
		Assert.Equal("NEW LEVEL: 2", Find<NotificationPanelNewLevel>().varText.text);

		// At the experience cap the level is the top one.
		CurrencyExpManager.ChangeExperienceCount(2000000);
		// 2000000 experience is past the cap, so the level reads 39, the top value.
		Assert.Equal(39f, ExperienceVisualizer.GetLevelFloat());
	}

	[Fact]
	public void M9_OnlyAvailableMissionsCanBeSelected()
	{
		Boot();
		Run("press PlayButton");
		// On a fresh save mission 1 is locked, so it gets no selection mark, while LevelButton3
		// can be picked and moves the map marker to its coordinates.
		Refused("press LevelButton1");
		Assert.False(Find<LevelButton>("LevelButton1").available);
		Assert.False(Find<LevelButton>("LevelButton1").selectedMark.activeSelf);
		Run("press LevelButton3");
		Assert.True(Find<LevelButton>("LevelButton3").selectedMark.activeSelf);
		Assert.Equal(Find<LevelButton>("LevelButton3").mapCoordsTransform.localPosition, Find<MissionsManager>().markerRectTransform.localPosition);

		// Setting pref m0 to 1 and rebooting makes LevelButton1 available.
		PlayerPrefs.SetInt("m0", 1);
		Boot();
		Run("press PlayButton");
		Assert.True(Find<LevelButton>("LevelButton1").available);
	}

	[Fact]
	public void M11_SettingsAreSavedAppliedAndRestored()
	{
		Boot();
		// Starting at true means only an event carrying false can make the later assertion pass.
		// The handler is removed before asserting because the event is static and would outlive
		// this test.
		bool autoAimEvent = true;
		SettingsManager.AutoAimSettingsChangeAction handler = on => autoAimEvent = on;
		SettingsManager.OnAutoAimSettingsChange += handler;
		Run("press SettingsButton");
		Run("set SoundsVolume 0.5");
		Run("set AutoAim false");
		Run("set GraphicsDropdown MINIMUM");
		SettingsManager.OnAutoAimSettingsChange -= handler;
		Assert.False(autoAimEvent);
		float mixerVolume;
		Find<SettingsManager>().masterMixer.GetFloat("soundsVol", out mixerVolume);
		// A slider value of 0.5 gives 20·log10(0.5) ≈ -6.02 dB on the mixer's soundsVol parameter.
		Assert.Equal(-6.02f, mixerVolume, 2);

		// After a reboot, the slider, the auto-aim flag and quality level 0 (MINIMUM) are read
		// back from the saved settings.
		Boot();
		Run("press SettingsButton");
		Assert.Equal(0.5f, Find<SettingsManager>().volumeSoundsSlider.value);
		Assert.False(SettingsManager.enableAutoAim);
		Assert.Equal(0, SettingsManager.graphicsQualityLevel);
	}

	[Fact]
	public void M12_TaggedTextsAreTranslatedWithEnglishFallback()
	{
		Boot();
		Run("press PlayButton");
		Assert.Equal("BACK", TextOf("BackText"));
		Assert.Equal("First contact", Find<Text>("Mission0").text);
		// An unknown key translates to an empty string, not to the key itself.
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

		// A save from before the later weapons owns no paints on them.
		WeaponListContainer saved = JsonUtility.FromJson<WeaponListContainer>(PlayerPrefs.GetString(ItemUnlocksData.wpPPKey));
		// RemoveRange(1, Count - 1) keeps only the first weapon entry. Booting then fills the rest
		// back in, and weapon 1's first three mtd values come back as 2, 1, 1.
		saved.dataList.RemoveRange(1, saved.dataList.Count - 1);
		PlayerPrefs.SetString(ItemUnlocksData.wpPPKey, JsonUtility.ToJson(saved));
		Boot();
		Assert.Equal(new[] { 2, 1, 1 }, ItemUnlocksData.GetWeaponData(1).mtd.Take(3));
	}

	[Fact]
	public void M14_CloudSaveNeedsSignInAndRestoresData()
	{
		Boot();
		Run("press CloudSaveButton");
		// Cloud save opens the sign-in screen while signed out. Sign-out is refused until the user
		// signs in, and sign-in is refused once signed in.
		Assert.True(Find<MenuManager>().loginGooglePlayScreen.ScreenActivated);
		Refused("press GPSignOutButton");
		Run("press SignInButton");
		Assert.True(Social.localUser.authenticated);
		Refused("press GPSignInButton");
		ItemUnlocksData.UnlockItem(ItemUnlocksData.ItemType.Weapon, 11);
		CurrencyExpManager.ChangeExperienceCount(5000);
		Run("press GPSaveButton");

		// DeleteAll wipes the local save, so the level drops to 0. Loading from the cloud brings
		// back weapon 11 as owned and level 1 from the saved 5000 experience.
		PlayerPrefs.DeleteAll();
		Boot();
		Assert.Equal(0, ExperienceVisualizer.GetLevel());
		Run("press GPSignInButton");
		Run("press GPLoadButton");
		Assert.Equal(2, ItemUnlocksData.GetWeaponData(11).unl);
		Assert.Equal(1, ExperienceVisualizer.GetLevel());

		// Signed out, the leaderboard press sets ShowLeaderboardAfterLogin and shows the sign-in
		// screen instead.
		Run("press GPSignOutButton");
		Run("press LeaderboardButton");
		Assert.True(GooglePGSHelper.ShowLeaderboardAfterLogin);
		Assert.True(Find<MenuManager>().loginGooglePlayScreen.ScreenActivated);
	}

	[Fact]
	public void M15_StorePricesShownAndUnpaidPurchaseGivesNothing()
	{
		Boot();
		Run("press SupportButton");
		Run("wait 0.2");
		// The price text is the store's price string for the 50-gold product.
		Assert.Equal("$0.99", Find<PriceHelper>().GetComponent<Text>().text);
		Run("press Buy_com.cyteno.tpsgame.50gold");
		Assert.Equal(0, CurrencyExpManager.GetCurrencyCount());

		UnityEngine.Purchasing.UnityPurchasing.PayNextPurchase();
		Run("press Buy_com.cyteno.tpsgame.50gold");
		Assert.Equal(0, CurrencyExpManager.GetCurrencyCount());
	}

	[Fact]
	public void M17_ConsentIsSavedAndPassedAtNextBoot()
	{
		Boot();
		Assert.True(Active("GDPRconsentMain"));
		Run("press YesButton");
		// Yes stores 2 and No stores 1. Once a value is stored, the next boot passes consent to
		// the ad SDK and skips the consent popup.
		Assert.Equal(2, PlayerPrefs.GetInt(GDPRmanager.GDPRConsentKey));
		Run("press OkButton");
		Run("wait 0.5");
		Assert.False(Active("GDPRconsentYes"));
		Boot();
		Assert.True(AppodealAds.Unity.Api.Appodeal.consent.Value);
		Assert.False(Active("GDPRconsentMain"));
		Run("press SettingsButton");
		Run("press GDPRButton");
		Run("press NoButton");
		Assert.Equal(1, PlayerPrefs.GetInt(GDPRmanager.GDPRConsentKey));
	}

	[Fact]
	public void M18_NotificationRowIsShownThenGone()
	{
		Boot();
		Run("press GPSaveButton");
		Transform rows = Find<NotificationsManager>().notificationsRowsPanel;
		// A save while signed out fails and adds a single error row. At 2 s the row is still fully
		// visible, and by 5 s it has been removed from the panel.
		Assert.Equal(1, rows.childCount);
		Assert.Equal("GOOGLE PLAY ERROR", TextOf("GPErrorText"));
		EngineHost.Run(2f);
		Assert.True(rows.GetChild(0).GetComponent<CanvasGroup>().alpha > 0.9f);
		EngineHost.Run(3f);
		Assert.Equal(0, rows.childCount);
	}

	[Fact]
	public void M19_PopupsShowLinksOpenAndExitQuits()
	{
		Boot();
		Run("press PlayerStatsButton");
		Assert.True(Find<MenuManager>().playerStatsScreen.ScreenActivated);
		Run("press PlayerStatsScreen/CloseButton");
		var output = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		// Console output is captured so the OpenURL line can be read. The finally block puts the
		// real writer back even if the press throws.
		System.Console.SetOut(output);
		try { Run("press RateButton"); }
		finally { System.Console.SetOut(console); }
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.cyteno.tpsgame", output.ToString());
		// Exit requests quit and sets the GetSplash pref to 1.
		Run("press ExitButton");
		Assert.True(EngineHost.QuitRequested);
		Assert.Equal(1, PlayerPrefs.GetInt("GetSplash"));
	}

	[Fact]
	public void M20_PlayerNameIsSavedAndGivenToPhoton()
	{
		Boot();
		Run("press SettingsButton");
		Run("set PlayerNameInput Rex");
		// One name entry is written to PlayerPrefs, to the Photon nickname and to the on-screen
		// label.
		Assert.Equal("Rex", PlayerPrefs.GetString("PlayerName"));
		Assert.Equal("Rex", PhotonNetwork.player.NickName);
		Assert.Equal("Rex", TextOf("PlayerName"));
	}
}
