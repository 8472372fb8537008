/*
 * Holds one player's scoreboard entry over Photon and keeps a static list of all enabled entries
 * for team counts. Only the owning client changes values. Identity and team go to other clients
 * through buffered RPCs, so players who join later still receive them. Rank, score, kills and
 * deaths are streamed through OnPhotonSerializeView instead. On copies owned by others, the
 * setters change local fields only or do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NetworkScoreCounter : Photon.PunBehaviour
{
    #region Variables
    // Entry list in scoreboard

    public string playerName;
    public int playerRank;
    public int playerId;
    public int teamId;
    public int score;
    public int kills;
    public int deaths;
    public static List<NetworkScoreCounter> NetworkScoreCounters = new List<NetworkScoreCounter>();
    bool localControl;
    
    static int counter, count;
    static NetworkScoreCounter networkScoreCounter;
    #endregion
    #region Methods
    void OnEnable()
    {
        // Ownership is read once on enable and gates every setter; on copies owned by others,
        // SetTeam and the Add methods are ignored.
        localControl = photonView.isMine;
        NetworkScoreCounters.Add(this);
    }
    void OnDisable()
    {
        NetworkScoreCounters.Remove(this);
    }
    public void SetScoreCounter(int _playerRank, int _playerId, int _teamId, string _playerName)
    {
        playerRank = _playerRank;
        playerId = _playerId;
        teamId = _teamId;
        playerName = _playerName;
        if (localControl)
        {
            // The rank is not part of this RPC; it reaches other clients through the serialized
            // stream.
            photonView.RPC("SetScoreCounterRPC", PhotonTargets.OthersBuffered, playerId, teamId, playerName);
        }
    }    

    public void SetTeam(int newTeamId)
    {
        if (localControl)
        {
            teamId = newTeamId;
            photonView.RPC("SetTeamRPC", PhotonTargets.OthersBuffered, teamId);
        }
    }    
    public void AddKills(int val)
    {
        if (localControl)
        {
            kills += val;
        }
    }
    public void AddKDeaths(int val)
    {
        if (localControl)
        {
            deaths += val;
        }
    }
    public void AddScore(int val)
    {
        if (localControl)
        {
            score += val;
        }
    }


    [PunRPC]
    public void SetScoreCounterRPC(int newPlayerId, int newTeamId, string newPlayername)
    {
        playerId = newPlayerId;
        teamId = newTeamId;
        playerName = newPlayername;
    }
    [PunRPC]
    public void SetTeamRPC(int newTeamId)
    {
        teamId = newTeamId;
    }
    public static int CountScoreCounters(int countByTeamId)
    {
        counter = 0;
        count = NetworkScoreCounters.Count;
        for (int i = 0; i < count;i++ )
        {
            networkScoreCounter = NetworkScoreCounters[i];
            // Entries whose object was destroyed compare equal to null in Unity and are skipped;
            // the static fields serve only as scratch space for this count.
            if (networkScoreCounter == null)
            {
                continue;
            }
            if (networkScoreCounter.teamId == countByTeamId)
            {
                counter++;
            }
        }
        return counter;
    }    
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // The reading side takes values in this same order: rank, score, kills, deaths.
            stream.SendNext(playerRank);
            stream.SendNext(score);
            stream.SendNext(kills);
            stream.SendNext(deaths);
        }
        else
        { 
            playerRank = (int)stream.ReceiveNext();
            score = (int)stream.ReceiveNext();
            kills = (int)stream.ReceiveNext();
            deaths = (int)stream.ReceiveNext();
        }
    }    
    #endregion
}
