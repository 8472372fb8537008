/*
 * Keeps the HUD score bars in step with the match score in online games. Enabling the component
 * starts a coroutine that waits briefly and decides from PlayerSpawner whether the match is scored
 * by team or by individual. It then calls VisualizeScores every updateWaitTime seconds of real
 * time. VisualizeScores reads team totals from the Director or kill counts from
 * NetworkScoreCounter instances, writes the UI only when a value has changed, and reports the
 * leader back to the Director.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NetworkScoreManager : MonoBehaviour {

    //Link UI elements
    public Slider redTeamScoreSlider;
    public Slider blueTeamScoreSlider;
    public Slider individualScoreSlider;
    public Text redTeamScoreText;
    public Text blueTeamScoreText;
    public Text individualScoreText;
    private Transform redTeamScoreSliderTransform;
    private Transform blueTeamScoreSliderTransform;

    public static int PlayersCount
    {
        get
        {
            return playersCount;
        }
    }
    /// <summary>
    /// Count of score counters seen on the last individual-mode update; it is 1 before any such
    /// update.
    /// </summary>
    private static int playersCount = 1;

    [SerializeField]
    private int leaderTeamId;
    [SerializeField]
    private int maxScore;
    [SerializeField]
    private int gameMaxScore;
    private List<NetworkScoreCounter> networkScoreCounters = new List<NetworkScoreCounter>();
    private bool teamBasedMode;
    private bool individualBasedMode;
    /// <summary>
    /// These start at -999 so the first comparison always differs and the first update writes the
    /// UI.
    /// </summary>
    private int lastTotalScoreRed = -999;
    private int lastTotalScoreBlue = -999;
    private int lastMyScore = -999;
    private float updateEndTime;
    /// <summary>
    /// Seconds of real time between score refreshes, also used as the initial delay.
    /// </summary>
    public float updateWaitTime = 0.15f;
    private Director director;
    private NetworkScoreCounter player;
    private int myTeamId;
    private int lastMyTeamId;
    private int lastMaxScore;
    private int totalScoreRed;
    private int totalScoreBlue;
    private int myScore;
    private int playerScore;
        
    private void Awake () {
        redTeamScoreSliderTransform = redTeamScoreSlider.transform;
        blueTeamScoreSliderTransform = blueTeamScoreSlider.transform;

        // All bars start hidden, and the coroutine shows only the ones the mode needs.
        redTeamScoreSlider.gameObject.SetActive(false);
        blueTeamScoreSlider.gameObject.SetActive(false);
        individualScoreSlider.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Offline games get no score coroutine, so the bars stay hidden.
        if (PhotonNetwork.offlineMode)
        {
            return;
        }
        StartCoroutine(UpdateScoresCoroutine());
    }

    private IEnumerator UpdateScoresCoroutine()
    {
        // realtimeSinceStartup ignores Time.timeScale, so the delay and refresh rate hold even
        // when the game is paused or slowed.
        updateEndTime = Time.realtimeSinceStartup + updateWaitTime;
        while (Time.realtimeSinceStartup <= updateEndTime)
        {
            yield return null;
        }

        teamBasedMode = PlayerSpawner.TeamBasedGameMode;
        individualBasedMode = PlayerSpawner.IndividulaBasedGameMode;

        // Assault modes never use the team bars; they show the individual bar only if
        // PlayerSpawner flags them as individual.
        if(PlayerSpawner.MyGameMode == PlayerSpawner.GameMode.CoopAssault ||
            PlayerSpawner.MyGameMode == PlayerSpawner.GameMode.TeamAssault)
        {
            teamBasedMode = false;
        }

        if (director == null)
        {
            director = ObjectFinder.GetDirector();
        }
        gameMaxScore = director.GetMaxScore();

        if (teamBasedMode)
        {
            redTeamScoreSlider.gameObject.SetActive(true);
            blueTeamScoreSlider.gameObject.SetActive(true);
            redTeamScoreSlider.maxValue = gameMaxScore;
            blueTeamScoreSlider.maxValue = gameMaxScore;
        }
        else if (individualBasedMode)
        {
            myTeamId = PlayerSpawner.TeamId;
            individualScoreSlider.gameObject.SetActive(true);
            individualScoreSlider.maxValue = gameMaxScore;
        }

        VisualizeScores();

        while (true)
        {
            updateEndTime = Time.realtimeSinceStartup + updateWaitTime;
            while (Time.realtimeSinceStartup <= updateEndTime)
            {
                yield return null;
            }

            VisualizeScores();

        }
    }

    private void VisualizeScores()
    {
        if (teamBasedMode)
        {
            totalScoreRed = director.TeamRedScore;
            totalScoreBlue = director.TeamBlueScore;
            myTeamId = PlayerSpawner.TeamId;

            // Nothing is written when both totals and the local team are unchanged since the last
            // refresh.
            if (lastTotalScoreRed == totalScoreRed && lastTotalScoreBlue == totalScoreBlue && myTeamId == lastMyTeamId)
            {
                return;
            }

            if (lastTotalScoreRed != totalScoreRed)
            {
                redTeamScoreSlider.value = totalScoreRed;
                redTeamScoreText.text = totalScoreRed.ToString() + "/" + gameMaxScore.ToString();
            }
            if (lastTotalScoreBlue != totalScoreBlue)
            {
                blueTeamScoreSlider.value = totalScoreBlue;
                blueTeamScoreText.text = totalScoreBlue.ToString() + "/" + gameMaxScore.ToString();
            }
            if (myTeamId != lastMyTeamId)
            {
                // Team 0 moves the red bar to the first child and fills it right to left, with
                // blue filling left to right; any other team gets the same layout with the colours
                // swapped.
                if (PlayerSpawner.TeamId == 0)
                {
                    redTeamScoreSliderTransform.SetSiblingIndex(0);
                    redTeamScoreSlider.direction = Slider.Direction.RightToLeft;
                    blueTeamScoreSlider.direction = Slider.Direction.LeftToRight;
                }
                else
                {
                    blueTeamScoreSliderTransform.SetSiblingIndex(0);
                    redTeamScoreSlider.direction = Slider.Direction.LeftToRight;
                    blueTeamScoreSlider.direction = Slider.Direction.RightToLeft;
                }
            }

            lastTotalScoreRed = totalScoreRed;
            lastTotalScoreBlue = totalScoreBlue;
            lastMyTeamId = myTeamId;
        }
        else if (individualBasedMode)
        {

            //find networkscorecounters class instances
            networkScoreCounters = NetworkScoreCounter.NetworkScoreCounters;

            // playersCount is refreshed only here, so it changes only in individually scored
            // modes.
            playersCount = networkScoreCounters.Count;//find player with maxscore

            maxScore = 0;
            myScore = 0;
            for (int i = 0; i < networkScoreCounters.Count; i++)
            {
                player = networkScoreCounters[i];
                playerScore = player.kills;

                if (player.playerId == myTeamId) myScore = playerScore;

                // The strict comparison keeps the first counter on ties and ignores zero scores;
                // for example, kills of 3, 5, 5 give a maximum of 5 led by the second counter, and
                // if all are 0, leaderTeamId keeps its previous value.
                if (playerScore > maxScore)
                {
                    maxScore = playerScore;
                    leaderTeamId = player.playerId;
                }
            }

            //check for changes in held variables, return if no changes
            if (lastMaxScore == maxScore && lastMyScore == myScore)
            {
                return;
            }

            //update sliders and text on UI
            if (lastMyScore != myScore) //update score only once
            {
                individualScoreSlider.value = myScore;
                individualScoreText.text = myScore.ToString() + "/" + gameMaxScore.ToString();
            }

            // The leader is pushed to the Director only when a Director reference already exists;
            // otherwise this refresh just fetches the reference.
            if (director == null)
            {
                director = ObjectFinder.GetDirector();
            }
            else
            {
                director.UpdateLeaderStats(leaderTeamId, maxScore);
            }

            lastMaxScore = maxScore;
            lastMyScore = myScore;
        }

    }

    private void OnDisable()
    {
        // Stops the refresh loop; enabling the component again restarts it from the initial delay.
        StopAllCoroutines();
    }
}
