/*
 * Polls the shared list of NetworkScoreCounter components a few times per second and turns it into
 * sorted ScoreCounterSortable snapshots for the scoreboard panels. UpdateScoresCoroutine drives
 * the loop. VisualizeScores sums the player count and the score, kill, death and rank totals, then
 * compares them with the values kept from the previous pass. Only when something differs does it
 * rebuild and sort the list and hand it to either the default panel or both team panels. The game
 * mode is read once per enable, after one frame, and decides which panels are shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkScoreVisualizer : MonoBehaviour {

    public NetworkScoreVisualizerPanel scoreVisualizerPanelDefault;
    public NetworkScoreVisualizerPanel scoreVisualizerPanelRed;
    public NetworkScoreVisualizerPanel scoreVisualizerPanelBlue;

    /// <summary>
    /// Refreshed from NetworkScoreCounter.NetworkScoreCounters at the start of every
    /// VisualizeScores pass.
    /// </summary>
    private List<NetworkScoreCounter> networkScoreCounters = new List<NetworkScoreCounter>();
    /// <summary>
    /// Reused snapshot list that is emptied and refilled on each pass that detects a change, then
    /// handed to the panels.
    /// </summary>
    private List<ScoreCounterSortable> ScoreCountersSortable = new List<ScoreCounterSortable>();

    private bool teamBasedMode;

    public float updateWaitTime = 0.15f;
    private float updateEndTime;
    private NetworkScoreCounter player;
    private int indexToRemove;

    // Check whether previous data was different or not
    // to figure out which method to use if at all
    private int playersCount;
    private int lastPlayerCount;
    private int playersCountTeamRed;
    private int lastPlayersCountTeamRed;
    private int playersCountTeamBlue;
    private int lastPlayersCountTeamBlue;
    private int totalScore;
    private int lastTotalScore;
    private int totalKills;
    private int lastTotalKills;
    private int totalDeaths;
    private int lastTotalDeaths;
    private int totalRank;
    private int lastTotalRank;
    /// <summary>
    /// Per-player scratch values copied out of the current counter while the snapshot list is
    /// filled.
    /// </summary>
    private int playerRank;
    private int playerId;
    private int teamId;
    private int playerScore;
    private int playerKills;
    private int playerDeaths;

    /// <summary>
    /// Offline play has no scoreboard, so the object switches itself off. Otherwise polling starts
    /// anew on each enable, since OnDisable stops it.
    /// </summary>
    private void OnEnable() {
        if (PhotonNetwork.offlineMode) {
            gameObject.SetActive(false);
            return;
        }
        StartCoroutine(UpdateScoresCoroutine());
    }

    private System.Collections.IEnumerator UpdateScoresCoroutine() {
        yield return null;  // Wait one frame for initializations to occur first
        teamBasedMode = PlayerSpawner.TeamBasedGameMode;
        // Exactly one layout is visible: either the single default panel, or the red and blue
        // panels together.
        scoreVisualizerPanelDefault.gameObject.SetActive(!teamBasedMode);
        scoreVisualizerPanelRed.gameObject.SetActive(teamBasedMode);
        scoreVisualizerPanelBlue.gameObject.SetActive(teamBasedMode);
        // Draws once right away so the board is filled before the first wait.
        VisualizeScores();
        while (true) {
            // Uses real time, so the refresh interval of about 0.15 s holds even when
            // Time.timeScale is 0.
            updateEndTime = Time.realtimeSinceStartup + updateWaitTime;
            while (Time.realtimeSinceStartup <= updateEndTime) {
                yield return null;
            }
            VisualizeScores();
        }
    }

    private void VisualizeScores() {
        networkScoreCounters = NetworkScoreCounter.NetworkScoreCounters;
        playersCount = networkScoreCounters.Count;
        totalScore = 0;
        totalKills = 0;
        totalDeaths = 0;
        // Team counts are only reset and counted in team mode. Otherwise they stay at 0 on both
        // sides of the comparison below.
        if(teamBasedMode) {
            playersCountTeamRed = 0;
            playersCountTeamBlue = 0;
        }
        totalScore = 0;
        totalRank = 0;
        // Get the total number players and to check if anything has changed from last frame
        for (int i = 0; i < networkScoreCounters.Count; i++) {
            player = networkScoreCounters[i];
            playerScore = player.score;
            totalScore += playerScore;
            totalKills += player.kills;
            totalDeaths += player.deaths;
            totalRank += player.playerRank;
            if (teamBasedMode) {
                // Team 0 is counted as red and team 1 as blue; any other team id counts toward
                // neither.
                if(player.teamId == 0) {
                    playersCountTeamRed++;
                }else if (player.teamId == 1) {
                    playersCountTeamBlue++;
                }
            }
        }

        //initial checks to prevent more data to be made and percentages to be recalculated
        if (lastPlayerCount == playersCount && lastTotalScore == totalScore &&  lastTotalKills == totalKills && lastTotalDeaths == totalDeaths && lastTotalRank == totalRank && lastPlayersCountTeamRed == playersCountTeamRed && lastPlayersCountTeamBlue == playersCountTeamBlue) {
            return;
        }
        // Stored before rebuilding so the next pass compares against this state.
        lastPlayerCount = playersCount;
        lastTotalScore = totalScore;
        lastTotalKills = totalKills;
        lastTotalDeaths = totalDeaths;
        lastTotalRank = totalRank;
        lastPlayersCountTeamRed = playersCountTeamRed;
        lastPlayersCountTeamBlue = playersCountTeamBlue;

        // Clear old sorting information
        while (ScoreCountersSortable.Count > 0) {
            // Empties the list from its last index downward.
            indexToRemove = ScoreCountersSortable.Count - 1;
            ScoreCountersSortable[indexToRemove] = null;
            ScoreCountersSortable.Remove(ScoreCountersSortable[indexToRemove]);
        }

        // Fill in the sorting information
        for (int i = 0; i < networkScoreCounters.Count; i++) {
            player = networkScoreCounters[i];
            playerRank = player.playerRank;
            playerId = player.playerId;
            teamId = player.teamId;
            playerScore = player.score;
            playerKills = player.kills;
            playerDeaths = player.deaths;

            ScoreCountersSortable.Add(new ScoreCounterSortable(playerRank, playerId, teamId, player.playerName, playerScore, playerKills, playerDeaths));
        }

        // Sort the information for visualization
        ScoreCountersSortable.Sort();

        // Send sorted information to panels for visualization
        // The panels decide whether they display this or not
        if (teamBasedMode) {
            // Both team panels get the full list, and each keeps only the entries whose teamId
            // matches its own panelTeamId.
            scoreVisualizerPanelRed.VisualizeScores(ScoreCountersSortable);
            scoreVisualizerPanelBlue.VisualizeScores(ScoreCountersSortable);
        } else {
            scoreVisualizerPanelDefault.VisualizeScores(ScoreCountersSortable);
        }
    }

    private void OnDisable() {
        // Stops the polling loop; OnEnable restarts it.
        StopAllCoroutines();
    }
}
