/*
 * Shows one scoreboard table. It takes the sorted snapshot list and keeps the entries for its
 * team, or all of them when panelTeamId is -1. It then grows or shrinks a pool of rows built from
 * scoreRowPrefab to match and fills row i with position i+1. Team panels with a teamScoreText also
 * show the red or blue total read from the Director.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class NetworkScoreVisualizerPanel : MonoBehaviour {
    /// <summary>
    /// A value of -1 shows every player, while 0 and 1 filter to the red and blue team. Any other
    /// value matches only entries with that exact teamId.
    /// </summary>
    public int panelTeamId = -999;

    public RectTransform scorePanel;
    public GameObject scoreRowPrefab;

    public Text teamScoreText;

    private ScoreCounterSortable scoreCounterSortable;
    private GameObject scoreRow;
    private Transform scoreRowTransform;
    /// <summary>
    /// Row objects and their ScoreRow scripts share indices, so every add and removal touches both
    /// lists together.
    /// </summary>
    private List<GameObject> scoreRowsGo = new List<GameObject>();
    private List<ScoreRow> scoreRowsScripts = new List<ScoreRow>();
    private List<ScoreCounterSortable> scoreCountersSortable = new List<ScoreCounterSortable>();

    private int playersCount;
    private int indexToRemove;

    private Director director;

    private bool myRow;

    public void VisualizeScores(List<ScoreCounterSortable> newScoreCountersSortable) {
        playersCount = 0;
        if (panelTeamId == -1) {
            // All players - default gamemode
            scoreCountersSortable = newScoreCountersSortable;
            playersCount = scoreCountersSortable.Count;
        } else {
            // Make team lists
            scoreCountersSortable.Clear();
            for (int i = 0; i < newScoreCountersSortable.Count; i++) {
                scoreCounterSortable = newScoreCountersSortable[i];
                if (scoreCounterSortable.teamId == panelTeamId) {
                    playersCount++;
                    scoreCountersSortable.Add(scoreCounterSortable);
                }
            }
        }

        // Rows are only created or destroyed for the difference. Going from 4 rows to 3 players
        // destroys the last row and reuses the first three.
        if (scoreRowsGo.Count < playersCount) {
            while (scoreRowsGo.Count < playersCount) {
                scoreRow = Instantiate(scoreRowPrefab);
                scoreRowTransform = scoreRow.GetComponent<Transform>();
                // Passing false keeps the prefab's local layout values under the panel.
                scoreRowTransform.SetParent(scorePanel, false);
                scoreRowsGo.Add(scoreRow);
                scoreRowsScripts.Add(scoreRow.GetComponent<ScoreRow>());
            }
        } else if (scoreRowsGo.Count > playersCount) {
            while (scoreRowsGo.Count > playersCount) {
                indexToRemove = scoreRowsGo.Count - 1;
                Destroy(scoreRowsGo[indexToRemove]);
                scoreRowsGo.Remove(scoreRowsGo[indexToRemove]);
                scoreRowsScripts.Remove(scoreRowsScripts[indexToRemove]);
            }
        }

        // Send the information to rows for visualization
        for (int i = 0; i < scoreCountersSortable.Count; i++) {
            scoreCounterSortable = scoreCountersSortable[i];
            // The local player's row is highlighted by matching playerId.
            myRow = (scoreCounterSortable.playerId == PlayerSpawner.PlayerId) ? true : false;
            scoreRowsScripts[i].UpdateScoreRow(myRow, (i+1).ToString(), scoreCounterSortable.playerName, scoreCounterSortable.score.ToString(), scoreCounterSortable.kills.ToString(), scoreCounterSortable.deaths.ToString(),scoreCounterSortable.playerRank);
        }
        if (teamScoreText != null) {
            // The Director is looked up and cached; while it is null, the team score text is left
            // unchanged.
            if (director == null) {
                director = ObjectFinder.GetDirector();
            }
            if (panelTeamId == 0 && director != null) {
                teamScoreText.text = director.TeamRedScore.ToString();
            } else if (panelTeamId == 1 && director != null) {
                teamScoreText.text = director.TeamBlueScore.ToString();
            }
        }
    }
}
