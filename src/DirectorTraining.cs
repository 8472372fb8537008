/*
 * Runs a timed training mission. On start it shows a countdown panel and launches one coroutine.
 * Every half second that coroutine tops up the targets in play by spawning at the respawn points
 * in turn, and it refreshes the timer text. When time runs out it compares the score with
 * pointsToWin, sends the game-over result and destroys the -777 actors. FindElements must have
 * filled respawnPositions and pointsToWin before DirectorStart starts the coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DirectorTraining : Director
{
    public int maxTargetsCount = 4;
    public GameObject targetPrefab;

    GameObject[] respawnPositions;

    int myLevNum;
    int pointsToWin;
    int spawnPosCount;
    float spawnCooldown;
    float timeLeft;
    int currentSpawnPosNum;
    int spawnedTargetsCount;
    Text timerText;
    float timerCoolDown;
    float minutesLeft;
    float secondsLeft;

    public override void DirectorStart()
    {
        base.DirectorStart();

        timeLeft = missionData.maxGameTime;
        GameManager gameManager = ObjectFinder.GetGameManager();
        GameObject timerPanel = gameManager.timerPanel;
        timerPanel.SetActive(true);
        timerText = timerPanel.GetComponentInChildren<Text>();

        StartCoroutine(TargetsSpawnCor());
    }

    public override void SetLevelRating(bool _win)
    {
        // Each fifth of pointsToWin above the threshold adds one star. With pointsToWin 100 and a
        // score of 160, (160 - 100) / 20 = 3. A score at or below the threshold gives 0 or less,
        // and the clamp caps the result at 5.
        levelRating = Mathf.FloorToInt((ScoreManager.GetScore() - pointsToWin) / (pointsToWin / 5f));
        levelRating = Mathf.Clamp(levelRating, 0, 5);
        base.SetLevelRating(_win);
    }

    IEnumerator TargetsSpawnCor()
    {
        while (timeLeft > 0f)
        {
            if (spawnCooldown > 0.5f)
            {
                // Counted again on each pass, so targets removed since the last spawn free a slot;
                // the -777 matches the ids SpawnTarget assigns.
                spawnedTargetsCount = SearchableCharacter.CountSearchableCharacters(-777, true);
                if (spawnedTargetsCount < maxTargetsCount)
                {
                    SpawnTarget(respawnPositions[currentSpawnPosNum].transform.position);
                    // Cycles through the respawn points in order, wrapping back to the first after
                    // the last.
                    currentSpawnPosNum++;
                    if (currentSpawnPosNum >= spawnPosCount)
                        currentSpawnPosNum = 0;
                }
                spawnCooldown = 0f;
            }

            if (timerCoolDown > 0.5f)
            {
                timerCoolDown = 0f;
                minutesLeft = Mathf.Floor(timeLeft / 60);
                secondsLeft = timeLeft % 60;
                // The {1:00} format rounds, so 59.7 seconds would print as 60; capping at 59 keeps
                // the display under a minute. For example, 125.3 seconds left gives 2 minutes and
                // 5.3 seconds, shown as "2:05".
                if (secondsLeft > 59f)
                    secondsLeft = 59f;
                if (minutesLeft < 0f)
                {
                    minutesLeft = 0f;
                    secondsLeft = 0f;
                }

                timerText.text = string.Format("{0:0}:{1:00}", minutesLeft, secondsLeft);
            }
            timerCoolDown += Time.deltaTime;

            timeLeft -= Time.deltaTime;
            spawnCooldown += Time.deltaTime;
            yield return null;
        }

        // A score exactly equal to pointsToWin counts as a loss.
        if (ScoreManager.GetScore() > pointsToWin)
            SendGameOverPRC(true, PlayerSpawner.TeamId);
        else
            SendGameOverPRC(false, PlayerSpawner.TeamId);

        StartCoroutine(DestroyAllActorsCor(-777));
    }

    public void SpawnTarget(Vector3 spawnPos)
    {
        // Only the master client creates targets; InstantiateSceneObject makes them room-owned
        // Photon objects that every client receives.
        if (!PhotonNetwork.isMasterClient)
            return;

        spawnedEnemy = PhotonNetwork.InstantiateSceneObject(targetPrefab.name, spawnPos, Quaternion.identity, 0, null);
        networkAgent = spawnedEnemy.GetComponent<NetworkAgent>();
        if (networkAgent != null)
            networkAgent.SetCharacter(-777, -777, 0);
    }

    protected override void FindElements()
    {
        base.FindElements();
        pointsToWin = missionData.pointsToWin;
        respawnPositions = GameObject.FindGameObjectsWithTag("Respawn");
        spawnPosCount = respawnPositions.Length;

        if (respawnPositions != null)
        {
            Vector3 PlayerSpawnPos = GameObject.Find("PlayerSpawnPosPVE").transform.position;
            for (int i = 0; i < respawnPositions.Length; i++)
            {
                Vector3 dir = PlayerSpawnPos - respawnPositions[i].transform.position;
                // Flattening the direction keeps each point's rotation to a turn about the
                // vertical axis, so spawned targets face the player spawn without tilting.
                dir.y = 0f;
                Quaternion newRotation = Quaternion.LookRotation(dir);
                respawnPositions[i].transform.rotation = newRotation;
            }
        }
    }
}
