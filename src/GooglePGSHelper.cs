/*
 * Connects Play Games sign-in to one cloud saved game. Sign-in refreshes the sign-in buttons and
 * then runs any sync or leaderboard request that was deferred until sign-in. Saving opens the
 * snapshot, joins the unlock strings from PlayerPrefs and the level section with '|', and commits
 * them. Loading opens and reads the snapshot and passes its text to ItemUnlocksData and
 * CurrencyExpManager. CloudSynchronise chains the read and the save, and every failed step goes
 * through SaveFailed.
 */
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

/// <summary>
/// Google Play Games sign-in and the cloud save. The saved text is '|'-separated: section 0 names
/// the game, sections 1 to 6 hold the weapon, drone, character, vehicle, ability and grenade
/// unlocks, and section 9 the level, as ItemUnlocksData and CurrencyExpManager read them back.
/// </summary>
public static class GooglePGSHelper
{
    /// <summary>
    /// Every open uses this name, so all reads and writes go to one snapshot.
    /// </summary>
    private const string saveFileName = "SavedGame";

    /// <summary>Set when a screen asked for the leaderboard before sign-in; shown once signed in.</summary>
    public static bool ShowLeaderboardAfterLogin;
    /// <summary>Set when a save was asked for before sign-in; synchronised once signed in.</summary>
    public static bool SaveAfterLogin;

    public static void Initialise()
    {
        // Activating makes Play Games the Social platform, so Social.localUser below signs in
        // through it.
        PlayGamesPlatform.Activate();
        UpdateSignInButtons();
    }

    public static void GPsignIn(bool fromButton)
    {
        // Every answer, success or failure, refreshes the sign-in buttons first.
        Social.localUser.Authenticate(success =>
        {
            UpdateSignInButtons();
            if (!success)
            {
                // Only a sign-in started from a button reports failure; other sign-ins fail
                // without a notification.
                if (fromButton)
                {
                    NotificationsManager.ShowNotification(NotificationsManager.NotificationType.GPError);
                }
                return;
            }
            if (SaveAfterLogin)
            {
                // Each flag is cleared before its action runs, so a later sign-in does not repeat
                // it; a deferred sync runs before a deferred leaderboard.
                SaveAfterLogin = false;
                CloudSynchronise();
            }
            if (ShowLeaderboardAfterLogin)
            {
                ShowLeaderboardAfterLogin = false;
                Social.ShowLeaderboardUI();
            }
        });
    }

    public static void GPsignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        UpdateSignInButtons();
    }

    /// <summary>
    /// FindObjectOfType returns null when no such object is loaded; both updates show the sign-in
    /// controls while not authenticated.
    /// </summary>
    private static void UpdateSignInButtons()
    {
        UIScreenSettings settingsScreen = Object.FindObjectOfType<UIScreenSettings>();
        if (settingsScreen != null)
        {
            settingsScreen.ShowSignInButton(!PlayGamesPlatform.Instance.IsAuthenticated());
        }
        PGSButtonManager pgsButtons = Object.FindObjectOfType<PGSButtonManager>();
        if (pgsButtons != null)
        {
            pgsButtons.SetSignInMode(!PlayGamesPlatform.Instance.IsAuthenticated());
        }
    }

    /// <summary>
    /// Writes local data over the cloud copy without reading it first; CloudSynchronise reads
    /// before it saves.
    /// </summary>
    public static void CloudSave()
    {
        Open((status, game) =>
        {
            if (status != SavedGameRequestStatus.Success)
            {
                SaveFailed(status);
                return;
            }
            byte[] data = Encoding.UTF8.GetBytes(CreateSaveData());
            // The snapshot description records the current level.
            SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder().WithUpdatedDescription("Saved at level " + ExperienceVisualizer.GetLevel()).Build();
            PlayGamesPlatform.Instance.SavedGame.CommitUpdate(game, update, data, (commitStatus, saved) =>
            {
                if (commitStatus == SavedGameRequestStatus.Success)
                {
                    NotificationsManager.ShowNotification(NotificationsManager.NotificationType.DataSaved);
                }
                else
                {
                    SaveFailed(commitStatus);
                }
            });
        });
    }

    public static void CloudLoad()
    {
        // Reads and merges without writing anything back.
        Read(null);
    }

    /// <summary>
    /// Merges the cloud save into the local data (unlocks and level can only grow), then saves the
    /// merged data back.
    /// </summary>
    public static void CloudSynchronise()
    {
        // Only this entry point checks sign-in; CloudSave and CloudLoad go straight to Open.
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            return;
        }
        Read(CloudSave);
    }

    private static void Read(System.Action then)
    {
        Open((status, game) =>
        {
            if (status != SavedGameRequestStatus.Success)
            {
                SaveFailed(status);
                return;
            }
            PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, (readStatus, data) =>
            {
                if (readStatus != SavedGameRequestStatus.Success)
                {
                    SaveFailed(readStatus);
                    return;
                }
                // Empty data skips the merge but still runs then, so syncing a snapshot that holds
                // no data writes the local data to it.
                if (data.Length > 0)
                {
                    string savedData = Encoding.UTF8.GetString(data);
                    ItemUnlocksData.LoadData(true, savedData);
                    CurrencyExpManager.ReadCloudData(savedData);
                }
                if (then != null)
                {
                    then();
                }
            });
        });
    }

    private static void Open(System.Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
    {
        // When versions conflict, the one with the longest playtime is kept.
        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(saveFileName, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, callback);
    }

    private static string CreateSaveData()
    {
        // Sections 7 and 8 stay empty so the level keeps index 9, giving text shaped like
        // "name|wp|dr|ch|vh|ab|gr|||level".
        string[] sections = new string[10];
        sections[0] = SceneLoader.GameName;
        sections[1] = PlayerPrefs.GetString(ItemUnlocksData.wpPPKey);
        sections[2] = PlayerPrefs.GetString(ItemUnlocksData.drPPKey);
        sections[3] = PlayerPrefs.GetString(ItemUnlocksData.chPPkey);
        sections[4] = PlayerPrefs.GetString(ItemUnlocksData.vhPPKey);
        sections[5] = PlayerPrefs.GetString(ItemUnlocksData.abPPKey);
        sections[6] = PlayerPrefs.GetString(ItemUnlocksData.grPPKey);
        sections[7] = string.Empty;
        sections[8] = string.Empty;
        sections[9] = CurrencyExpManager.CreateCloudData();
        return string.Join("|", sections);
    }

    private static void SaveFailed(SavedGameRequestStatus status)
    {
        // Logs which status failed before showing the same error notification a failed button
        // sign-in shows.
        Debug.Log("Cloud save failed: " + status);
        NotificationsManager.ShowNotification(NotificationsManager.NotificationType.GPError);
    }
}
