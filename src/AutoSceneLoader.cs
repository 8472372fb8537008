using UnityEngine;

public class AutoSceneLoader : MonoBehaviour 
{
	void Start () 
	{
		SceneLoader.LoadLevel("menu", string.Empty);
		// The menu load is requested before ad setup runs.
		InitializeAds();
	}

	/// <summary>
	/// Ads are initialised with consent only when the saved status is accepted; a missing key
	/// counts as unknown, so no consent is passed.
	/// </summary>
	public void InitializeAds()
	{
		GDPRmanager.ConsentStatus status = (GDPRmanager.ConsentStatus)PlayerPrefs.GetInt(GDPRmanager.GDPRConsentKey, (int)GDPRmanager.ConsentStatus.unknown);
		bool hasConsent = status == GDPRmanager.ConsentStatus.accepted;
		AppodealAds.Unity.Api.Appodeal.disableLocationPermissionCheck();
		AppodealAds.Unity.Api.Appodeal.disableWriteExternalStoragePermissionCheck();
		// Only rewarded video is cached and initialised; the two named networks are disabled
		// before initialize.
		AppodealAds.Unity.Api.Appodeal.setAutoCache(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO, true);
		AppodealAds.Unity.Api.Appodeal.disableNetwork("ogury");
		AppodealAds.Unity.Api.Appodeal.disableNetwork("vungle"); 
		Debug.Log("Inintialize Appodeal on first start of StartScene with consent status " + status + ", hasConsent value is: " + hasConsent);			
		AppodealAds.Unity.Api.Appodeal.initialize( AdManager.appKey, 
												   AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO, 
												   hasConsent);
	}

}
