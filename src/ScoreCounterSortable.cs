/*
 * Holds one scoreboard row and orders rows by score, highest first, when a list of them is sorted.
 */
using System;

public class ScoreCounterSortable : IComparable<ScoreCounterSortable>
{
    public int playerRank;
    public int playerId;
    public int teamId;
    public int score;
    public int kills;
    public int deaths;
    public string playerName;

    public ScoreCounterSortable(int _playerRank, int _playerId, int _teamId, string _playerName, int _score, int _kills, int _deaths)
    {
        playerRank = _playerRank;
        playerId = _playerId;
        teamId = _teamId;
        score = _score;
        kills = _kills;
        deaths = _deaths;
        playerName = _playerName;
    }

    public int CompareTo(ScoreCounterSortable other)
    {
        if (other == null)
        {
            return 1;
        }

        // For example, this at 10 and other at 30 gives 20, which places this after. Equal scores
        // return 0, and a null other sorts before. This holds while the difference fits in an int.
        return other.score - score;
    }
}
