/*
 * Sets up the respawn screen each time it activates. It shows the remaining respawns, and on game
 * over it swaps the respawn button for a restarting message. Otherwise, in team modes it tints the
 * button by team and offers one team switch, tracked in PlayerPrefs. It stays subscribed to team
 * changes until deactivation or destruction.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIScreenRespawn : UIScreen
{
    public Text respawnsLeftCount;
    public Image respawnButtonImage;
    public Color respawnButtonColorDefault;
    public Color respawnButtonColorRed;
    public Color respawnButtonColorBlue;

    public GameObject gameRestartingTextGo;
    public GameObject respawnButtonGo;
    public GameObject switchTeamButton;

    private bool teamChanged;

    private Director director;
    private GameManager gameManager;

    protected override void ActionsOnActivation()
    {
        base.ActionsOnActivation();

        director = ObjectFinder.GetDirector();
        gameManager = ObjectFinder.GetGameManager();

        // A stored 1 means the player has already switched team, which keeps the switch button
        // hidden.
        teamChanged = PlayerPrefs.GetInt("TeamChanged", 0) == 1 ? true : false;

        if (gameRestartingTextGo != null)
        {
            gameRestartingTextGo.SetActive(false);
        }

        if (respawnsLeftCount != null)
        {
            // The plain count is set first; the branch below rewrites it in brackets or hides it.
            respawnsLeftCount.text = gameManager.SinglePlayerRespawnCount.ToString();
        }

        if (switchTeamButton != null)
        {
            switchTeamButton.SetActive(false);
        }

        // On game over the team-change subscription is never added, so the removal on deactivation
        // finds nothing to remove.
        if (director.GameOver)
        {
            if (respawnButtonGo != null)
            {
                respawnButtonGo.SetActive(false);
            }

            if (gameRestartingTextGo != null)
            {
                gameRestartingTextGo.SetActive(true);
            }
        }
        else
        {
            if (PlayerSpawner.MyGameMode == PlayerSpawner.GameMode.TeamAssault || PlayerSpawner.MyGameMode == PlayerSpawner.GameMode.TeamDeathmatch)
            {
                if (switchTeamButton != null)
                {
                    if (!teamChanged)
                    {
                        switchTeamButton.SetActive(true);
                    }
                }

                if (respawnButtonImage != null)
                {
                    // Team 0 gets the red colour; any other team id gets blue.
                    respawnButtonImage.color = PlayerSpawner.TeamId == 0 ? respawnButtonColorRed : respawnButtonColorBlue;
                }
            }
            else
            {
                if (respawnButtonImage != null)
                {
                    respawnButtonImage.color = respawnButtonColorDefault;
                }
            }

            int respawnCount = gameManager.SinglePlayerRespawnCount;
            // Example: 2 left shows "[2]", and 0 hides the text entirely.
            if(respawnCount > 0)
            {
                if (respawnsLeftCount != null)
                {
                    respawnsLeftCount.enabled = true;
                    respawnsLeftCount.text = "[" + gameManager.SinglePlayerRespawnCount.ToString() + "]";
  
                }
            } else if (respawnsLeftCount != null)
            {
                respawnsLeftCount.enabled = false; 
            }

            // Paired with the removals in ActionsOnDeactivation and OnDestroy.
            PlayerSpawner.OnPlayerTeamChange += ChangeTeam;

        }
    }

    /// <summary>
    /// Uses PlayerSpawner.TeamId rather than newTeamId for the colour, then hides the switch button
    /// and persists the one-time flag at once with Save.
    /// </summary>
    private void ChangeTeam(int newTeamId)
    {
        if (respawnButtonImage != null)
        {
            respawnButtonImage.color = PlayerSpawner.TeamId == 0 ? respawnButtonColorRed : respawnButtonColorBlue; 
        }

        if (switchTeamButton != null)
        {
            switchTeamButton.SetActive(false);
        }

        PlayerPrefs.SetInt("TeamChanged", 1);
        PlayerPrefs.Save();
    }

    protected override void ActionsOnDeactivation()
    {
        base.ActionsOnDeactivation();

        PlayerSpawner.OnPlayerTeamChange -= ChangeTeam;
    }

    // A match left from this screen would otherwise mark the next match's team as changed.
    private void OnDestroy()
    {
        PlayerSpawner.OnPlayerTeamChange -= ChangeTeam;
    }

    protected override void FindComponents()
    {
        base.FindComponents();
    }
}
