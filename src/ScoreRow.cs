/*
 * Fills one scoreboard row with ready-made strings, highlights it when it belongs to the local
 * player, and shows the rank both as a number and as a level sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreRow : MonoBehaviour {
    public Image backgroundImage;
    public Color regularColor;
    public Color highlightedColor;
    public Text positionText;
    public Text nameText;
    public Text killsText;
    public Text deathsText;
    public Text scoreText;
    public Text rankText;
    public Image rankPic;
    /// <summary>
    /// Last rank whose sprite was loaded. It starts at -1, so the first call with any rank of 0 or
    /// more loads a sprite.
    /// </summary>
    private int myRank = -1;

    public void UpdateScoreRow(bool _myRow, string _positionText, string _nametext, string _scoreText, string _killsText, string _deathsText,int _rank) {
        backgroundImage.color = _myRow ? highlightedColor : regularColor;
        positionText.text = _positionText;
        nameText.text = _nametext;
        scoreText.text = _scoreText;
        killsText.text = _killsText;
        deathsText.text = _deathsText;
        // Rank arrives zero-based, so rank 0 is shown as 1.
        rankText.text = (_rank + 1).ToString();
        if (myRank != _rank) {
            rankPic.sprite = ExperienceVisualizer.GetLevelSprite(_rank);
            myRank = _rank;
        }
    }
}
