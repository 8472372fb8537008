/// <summary>
/// A plain record of one game mode's settings (player cap, respawn count and cooldown, display name
/// and mode flags), filled once by its constructor.
/// </summary>
public class GameModeData
{
    public int id;
    public int maxPlayers;
    public int singlePlayerRespawnCount;
    public float respawnCooldown;
    public string translatedName;
    public bool difficultyDependent;
    public bool teamBasedGameMode;
    public bool individulaBasedGameMode;
    public bool pvpGameMode;

    /// <summary>
    /// Parameter order differs from field order: the display name is the fifth argument, after the
    /// respawn cooldown, so positional callers must follow this signature.
    /// </summary>
    public GameModeData(int _id, int _maxPlayers, int _singlePlayerRespawnCount, float _respawnCooldown, string _translatedName, bool _difficultyDependent, bool _teamBasedGameMode, bool _individualBasedGameMode, bool _pvpGameMode)
    {
        id = _id;
        translatedName = _translatedName;
        maxPlayers = _maxPlayers;
        singlePlayerRespawnCount = _singlePlayerRespawnCount;
        respawnCooldown = _respawnCooldown;
        difficultyDependent = _difficultyDependent;
        teamBasedGameMode = _teamBasedGameMode;
        individulaBasedGameMode = _individualBasedGameMode;
        pvpGameMode = _pvpGameMode;
    }
}
