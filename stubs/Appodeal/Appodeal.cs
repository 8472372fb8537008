// Stand-in for the Appodeal ads SDK: initialising caches a rewarded video; showing it plays at
// once and reports it finished and closed to the rewarded-video listener.
using System.Collections.Generic;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoLoaded(bool precache);
		void onRewardedVideoFailedToLoad();
		void onRewardedVideoFinished(double amount, string name);
		void onRewardedVideoClosed(bool finished);
	}
}

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		public const int REWARDED_VIDEO = 128;
		static IRewardedVideoAdListener listener;
		static int autoCacheTypes;
		static bool cached;
		/// <summary>The consent passed at initialisation; null before it.</summary>
		public static bool? consent { get; private set; }

		public static void disableLocationPermissionCheck() { }
		public static void disableWriteExternalStoragePermissionCheck() { }
		public static void disableNetwork(string network) { }
		public static void setAutoCache(int adTypes, bool autoCache) { autoCacheTypes = autoCache ? autoCacheTypes | adTypes : autoCacheTypes & ~adTypes; }
		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener rewardedVideoListener) { listener = rewardedVideoListener; }

		public static void initialize(string appKey, int adTypes, bool hasConsent)
		{
			consent = hasConsent;
			if ((adTypes & REWARDED_VIDEO) != 0 && (autoCacheTypes & REWARDED_VIDEO) != 0) Cache();
		}

		static void Cache()
		{
			cached = true;
			listener?.onRewardedVideoLoaded(false);
		}

		public static bool isLoaded(int adTypes) { return (adTypes & REWARDED_VIDEO) != 0 && cached; }

		public static bool show(int adTypes)
		{
			if (!isLoaded(adTypes)) return false;
			cached = false;
			// A shown video finishes and closes at once with a fixed reward of 1 "crystal",
			// whereas the Appodeal SDK plays an ad and reports its configured reward later.
			listener?.onRewardedVideoFinished(1, "crystal");
			listener?.onRewardedVideoClosed(true);
			if ((autoCacheTypes & REWARDED_VIDEO) != 0) Cache();
			return true;
		}

		internal static void ResetState()
		{
			listener = null;
			autoCacheTypes = 0;
			cached = false;
			consent = null;
		}
	}
}
