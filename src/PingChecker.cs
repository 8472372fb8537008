/*
 * Reads the hash code of the app's first signing signature through Unity's Java bridge, in the
 * same way as DNSChecker.GetDNS. CheckPing compares that hash with a fixed number plus
 * SceneLoader.networkIdConst. Exceptions are logged and give 0.
 */
using UnityEngine;

public class PingChecker : MonoBehaviour {

    public PingChecker() {
    }

    static int GetNetworkPing() {
        try {
            using (var ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var ac = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var pm = ac.Call<AndroidJavaObject>("getPackageManager"))
            {
                var pn = ac.Call<string>("getPackageName");
                int GET_SIGNATURES = 64;
                using (var pack = pm.Call<AndroidJavaObject>("getPackageInfo",pn,GET_SIGNATURES))
                {
                    var sigs = pack.Get<AndroidJavaObject[]>("signatures");
                    // A null or empty signatures array yields 0, the same as a failed call.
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
       

    public static bool CheckPing() {
        if (GetNetworkPing() == 1987057081 + SceneLoader.networkIdConst)
            return true;
        else
            return false;
    }

}
