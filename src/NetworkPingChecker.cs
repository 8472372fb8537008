/*
 * Shows Photon connection statistics each frame: the networking peer is cached in Awake, and
 * Update writes its round trip time, round trip time variance and resent reliable command count to
 * three UI Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetworkPingChecker : MonoBehaviour 
{
    #region Variables    

    public Text roundTripTimeText;
    public Text roundTripTimeVarianceText;
    public Text rsentReliableCommandsText;

    private NetworkingPeer networkingPeer;
    #endregion
    #region Methods       

    void Awake()
    {
        networkingPeer = PhotonNetwork.networkingPeer;
    }    
    void Update()
    {
        roundTripTimeText.text = networkingPeer.RoundTripTime.ToString();
        roundTripTimeVarianceText.text = networkingPeer.RoundTripTimeVariance.ToString();
        rsentReliableCommandsText.text = networkingPeer.ResentReliableCommands.ToString();
    }

    #endregion
}
