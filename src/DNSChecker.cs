/*
 * Uses Unity's Java bridge to read the Android app's package name and the hash code of its first
 * signing signature. It compares each of these with an expected value built from SceneLoader
 * members. Any exception from the Java side is logged and replaced by 0 or "0" before the
 * comparison.
 */
using UnityEngine;

public class DNSChecker : MonoBehaviour {

    public DNSChecker() {
    }

    /// <summary>
    /// Goes from currentActivity to the PackageManager, then to getPackageInfo for this package.
    /// Returns hashCode of signatures[0], or 0 when the array is null or empty or a call throws.
    /// </summary>
    static int GetDNS() {
        try {
            using (var ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var ac = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var pm = ac.Call<AndroidJavaObject>("getPackageManager"))
            {
                var pn = ac.Call<string>("getPackageName");
                // Android's PackageManager.GET_SIGNATURES flag, so the returned PackageInfo has
                // its signatures field filled.
                int GET_SIGNATURES = 64;
                using (var pack = pm.Call<AndroidJavaObject>("getPackageInfo",pn,GET_SIGNATURES))
                {
                    var sigs = pack.Get<AndroidJavaObject[]>("signatures");
                    if (sigs != null && sigs.Length > 0)
                    {
                        int ddd = sigs[0].Call<int>("hashCode");
                        return ddd;
                    }

                }
            }
        }
        catch (System.Exception e) {
            Debug.Log(e);
            return 0;
        }
        
        return 0;
    }

    static string GetDNSstr() {
        try {
            using (var ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var ac = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var pm = ac.Call<AndroidJavaObject>("getPackageManager"))
            {
                // Returns the app's package name, or "0" after logging an exception.
                var pn = ac.Call<string>("getPackageName");
                return pn;
            }
        }
        catch (System.Exception e) {
            Debug.Log(e);
            return "0";
        }
    }

    public static bool CheckDNS() {
        // Plain int addition that wraps on overflow in the default unchecked context.
        if (GetDNS() == 1987057675 + SceneLoader.NetworkDNSConst())
            return true;
        else
            return false;
    }

    public static bool CheckTCPRoute() {
        // Exact, case-sensitive match of the full package name against a fixed prefix plus
        // SceneLoader.GameName.
        if (GetDNSstr() == "com.cyteno." + SceneLoader.GameName)
            return true;
        else
            return false;
    }
}
