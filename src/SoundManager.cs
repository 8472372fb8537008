/*
 * Provides a SoundManager singleton that is found or created on first use; the static testMessage
 * routes a string to an instance method that only logs it.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    private static SoundManager _instance;
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
                // With no instance in the scene, one is created from the "Test" resource and kept
                // across scene loads.
                if (_instance == null)
                {
                    Debug.Log("try to create");
                    var o = Instantiate(Resources.Load<GameObject>("Test"));
                    _instance = o.GetComponent<SoundManager>();
                    o.name = "(singleton) " + typeof(SoundManager).ToString();
                    DontDestroyOnLoad(o);
                }
            }
            return _instance;
        }
    }

    public static void testMessage(string msg)
    {
        Instance.PlayMusicInternal(msg);
    }


    void PlayMusicInternal(string msg)
    {
        Debug.Log(msg);
    }


}
