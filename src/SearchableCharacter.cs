/*
 * Registers a character's targeting data (team, owner, power, type, collider bounds) and offers
 * static queries over the shared list CharacterStats.searhableCharacters. Each query walks the
 * list, skips null entries and matches on team id or player id depending on byTeam. It then counts
 * the matches, sums their power or collects them. The queries share static scratch fields, so they
 * are not reentrant, and GetSearchableCharacters reuses one result list. SetTeam also reaches into
 * NetworkAgent and CharacterStats on each entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class SearchableCharacter : MonoBehaviour
{
    public enum SearchableCharacterType
    {
        Default,
        Player,
        Drone,
        Vehicle,
        Boss,
        Base,
        Medic,
        Kamikaze,
        Building
    };
    /// <summary>
    /// A single shared result list: each GetSearchableCharacters call clears and refills it, so a
    /// caller still holding an earlier result sees it change.
    /// </summary>
    private static List<SearchableCharacter> scTemp = new List<SearchableCharacter>();

    public float playerControllerLookAngle;
    public Transform scTransform;
    public int scPower;
    public int scTeamId;
    public int scPlayerId;
    public int characterId;
    public bool isInvisible;
    public bool scIsKamikadze;

    public bool scIsPlayer;
    public bool scIsBase;
    public bool scIsBoss;
    public bool scIsMedic;

    /// <summary>
    /// Copied from the collider when SetSearchableCharacter runs and not refreshed afterwards.
    /// </summary>
    public Bounds scBounds;
    public float targetPriority;
    public CharacterStats csCharacterStats;
    public SearchableCharacterType searchableCharacterType;
    private RadarArrow scRadarArrow;

    /// <summary>
    /// Bounds are captured only if a Collider sits on this same object; otherwise scBounds keeps
    /// its previous value.
    /// </summary>
    public void SetSearchableCharacter(Transform newTransform, int newPower, int newTeamId, int newPlayerId, int newCharacterId, SearchableCharacterType newSearchableCharacterType, CharacterStats newCs)
    {
        scPower = newPower;
        scTransform = newTransform;
        scTeamId = newTeamId;
        scPlayerId = newPlayerId;
        characterId = newCharacterId;
        csCharacterStats = newCs;
        searchableCharacterType = newSearchableCharacterType;

        Collider collider = GetComponent<Collider>();
        if (collider != null)
        {
            scBounds = collider.bounds;
        }

        // Only Player, Boss, Base, Medic and Kamikaze set a flag. Flags are set to true and never
        // cleared here, so a later call with another type keeps the earlier flag.
        switch (searchableCharacterType)
        {
            case SearchableCharacterType.Default:
                break;

            case SearchableCharacterType.Player:
                scIsPlayer = true;
                break;

            case SearchableCharacterType.Drone:
                break;

            case SearchableCharacterType.Vehicle:
                break;

            case SearchableCharacterType.Boss:
                scIsBoss = true;
                break;

            case SearchableCharacterType.Base:
                scIsBase = true;
                break;

            case SearchableCharacterType.Medic:
                scIsMedic = true;
                break;

            case SearchableCharacterType.Kamikaze:
                scIsKamikadze = true;
                break;

            default:
                break;
        }
    }

    public RadarArrow ScRadarArrow
    {
        get { return scRadarArrow; }
        set { scRadarArrow = value; }
    }

    public bool IsInvisible
    {
        get { return isInvisible; }
        set { isInvisible = value; }
    }

    /// <summary>
    /// Scratch state shared by every static query below, so these queries must not run concurrently
    /// or inside one another.
    /// </summary>
    private static int counter;
    private static int power;
    private static int maxCount;
    private static SearchableCharacter sc;

    /// <summary>
    /// Counts entries owned by the team or player id, skipping zero-power entries, which the other
    /// counters include.
    /// </summary>
    public static int CountSearchableCharacters(int id, bool byTeam)
    {
        counter = 0;
        maxCount = CharacterStats.searhableCharacters.Count;

        for (int i = 0; i < maxCount; i++)
        {
            sc = CharacterStats.searhableCharacters[i];

            if (sc == null) { continue; }
            if (sc.scPower == 0) { continue; }

            if (byTeam)
            {
                if (sc.scTeamId == id) { counter++; }
            }
            else
            {
                if (sc.scPlayerId == id) { counter++; }
            }
        }
        return counter;
    }

    /// <summary>
    /// Sums scPower over the matches. For example, team entries with power 2, 0 and 5 give 7.
    /// </summary>
    public static int CountSearchableCharactersPower(int id, bool byTeam)
    {
        power = 0;
        maxCount = CharacterStats.searhableCharacters.Count;

        for (int i = 0; i < maxCount; i++)
        {
            sc = CharacterStats.searhableCharacters[i];
            if (sc == null) { continue; }

            if (byTeam)
            {
                if (sc.scTeamId == id)
                {
                    power += sc.scPower;
                }
            }
            else
            {
                if (sc.scPlayerId == id)
                {
                    power += sc.scPower;
                }
            }
        }
        return power;
    }

    /// <summary>
    /// The same sum, limited to one SearchableCharacterType.
    /// </summary>
    public static int CountSearchableCharactersPowerSpecial(int id, bool byTeam, SearchableCharacterType _searchableCharacterType)
    {
        power = 0;
        maxCount = CharacterStats.searhableCharacters.Count;

        for (int i = 0; i < maxCount; i++)
        {
            sc = CharacterStats.searhableCharacters[i];
            if (sc == null) { continue; }
            if (sc.searchableCharacterType != _searchableCharacterType) { continue; }

            if (byTeam)
            {
                if (sc.scTeamId == id)
                {
                    power += sc.scPower;
                }
            }
            else
            {
                if (sc.scPlayerId == id)
                {
                    power += sc.scPower;
                }
            }
        }
        return power;
    }

    public static int CountSearchableCharactersSpecial(int id, bool byTeam, SearchableCharacterType _searchableCharacterType)
    {
        counter = 0;
        maxCount = CharacterStats.searhableCharacters.Count;

        // The Boss debug line runs before the loop, so the count it prints is always 0.
        if (_searchableCharacterType == SearchableCharacterType.Boss)
        {
            Debug.Log("counte " + counter + " player id " + id + " maxCount " + maxCount);
        }

        for (int i = 0; i < maxCount; i++)
        {
            sc = CharacterStats.searhableCharacters[i];
            if (sc == null) { continue; }
            if (sc.searchableCharacterType != _searchableCharacterType) { continue; }

            if (byTeam)
            {
                if (sc.scTeamId == id)
                { counter++; }
            }
            else
            {
                if (sc.scPlayerId == id)
                { counter++; }
            }
        }
        return counter;
    }

    /// <summary>
    /// Returns the count in x and the power sum in y from one pass. For example, two matching
    /// entries of power 3 and 5 give (2, 8).
    /// </summary>
    public static Vector2 GetCountAndPower(int id, bool byTeam, SearchableCharacterType _searchableCharacterType)
    {
        counterV2 = Vector2.zero;
        maxCount = CharacterStats.searhableCharacters.Count;

        for (int i = 0; i < maxCount; i++)
        {
            sc = CharacterStats.searhableCharacters[i];
            if (sc == null) { continue; }
            if (sc.searchableCharacterType != _searchableCharacterType) { continue; }

            if (byTeam)
            {
                if (sc.scTeamId == id)
                {
                    counterV2.x += 1;
                    counterV2.y += sc.scPower;
                }
            }
            else
            {
                if (sc.scPlayerId == id)
                {
                    counterV2.x += 1;
                    counterV2.y += sc.scPower;
                }
            }
        }
        return counterV2;
    }

    private static Vector2 counterV2;

    /// <summary>
    /// Returns the shared scTemp list, which is empty when nothing matches; copy it before the next
    /// call if it must be kept.
    /// </summary>
    public static List<SearchableCharacter> GetSearchableCharacters(int id, bool byTeam, SearchableCharacterType _searchableCharacterType)
    {
        maxCount = CharacterStats.searhableCharacters.Count;
        scTemp.Clear();

        for (int i = 0; i < maxCount; i++)
        {
            sc = CharacterStats.searhableCharacters[i];
            if (sc == null) { continue; }
            if (sc.searchableCharacterType != _searchableCharacterType) { continue; }

            if (byTeam)
            {
                if (sc.scTeamId == id)
                { scTemp.Add(sc); }
            }
            else
            {
                if (sc.scPlayerId == id)
                { scTemp.Add(sc); }
            }
        }
        return scTemp;
    }

    /// <summary>
    /// Entries owned by playerId get newTeamId through their NetworkAgent, which keeps that agent's
    /// PlayerId. Every other entry only has its health slider reinitialised. Each non-null entry
    /// reached must carry the matching component.
    /// </summary>
    public static void SetTeam(int playerId, int newTeamId)
    {
        maxCount = CharacterStats.searhableCharacters.Count;
        NetworkAgent na = null;
        CharacterStats cs = null;

        for (int i = 0; i < maxCount; i++)
        {
            sc = CharacterStats.searhableCharacters[i];
            if (sc == null) { continue; }

            if (sc.scPlayerId == playerId)
            {
                na = sc.GetComponent<NetworkAgent>();
                na.SetCharacter(na.PlayerId, newTeamId, 0);                
            }
            else
            {
                cs = sc.GetComponent<CharacterStats>();
                cs.ReInitializeHealthSlider();
            }
        }
    }

    /// <summary>
    /// Counts entries whose scIsPlayer flag is set, which SetSearchableCharacter does for the
    /// Player type.
    /// </summary>
    public static int CountPlayers()
    {
        counter = 0;
        maxCount = CharacterStats.searhableCharacters.Count;

        for (int i = 0; i < maxCount; i++)
        {
            sc = CharacterStats.searhableCharacters[i];
            if (sc == null) { continue; }

            if (sc.scIsPlayer)
            { counter++; }
        }
        return counter;
    }
    /// <summary>
    /// The same count, limited to entries on team id; unlike CountSearchableCharacters, power is
    /// not checked.
    /// </summary>
    public static int CountPlayersByTeam(int id)
    {
        counter = 0;
        maxCount = CharacterStats.searhableCharacters.Count;

        for (int i = 0; i < maxCount; i++)
        {
            sc = CharacterStats.searhableCharacters[i];

            if (sc == null) { continue; }
            if (sc.scTeamId != id) { continue; }

            if (sc.scIsPlayer)
            { counter++; }
        }
        return counter;
    }
}
