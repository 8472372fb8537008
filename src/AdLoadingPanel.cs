/*
 * Shows a loading panel whenever the AdManager found in Awake reports no video ad loaded. The
 * state is read on enable and again after each ad show finishes or is skipped. The loaded event
 * sets it directly, and OnDisable removes the same three handlers that OnEnable adds.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdLoadingPanel : MonoBehaviour
{
    public GameObject loadingPanel;
    AdManager adManager;
    bool videoIsLoaded = false;


    void Awake()
    {
        adManager = GameObject.FindObjectOfType<AdManager>();
    }


    void EnableLoadingPanel(bool enable)
    {
        loadingPanel.SetActive(enable);
    }

    void CheckIfLoaded()
    {
        videoIsLoaded = adManager.VideoIsLoaded();
        EnableLoadingPanel(!videoIsLoaded);
    }

    void VideoAdLoaded(bool loaded)
    {
        videoIsLoaded = loaded;
        EnableLoadingPanel(!videoIsLoaded);
    }

    void OnEnable()
    {
        CheckIfLoaded();

        AdManager.onVideoAdShowFinished += CheckIfLoaded;
        AdManager.onVideoAdShowSkipped += CheckIfLoaded;
        AdManager.onVideoAdLoaded += VideoAdLoaded;
    }

    void OnDisable()
    {
        AdManager.onVideoAdShowFinished -= CheckIfLoaded;
        AdManager.onVideoAdShowSkipped -= CheckIfLoaded;
        AdManager.onVideoAdLoaded -= VideoAdLoaded;
    }
}
