/// <summary>
/// Pairs a numeric difficulty id with its display name and holds no logic.
/// </summary>
public class DifficultyData
{
    public int id;
    public string translatedName;

    public DifficultyData(int _id, string _translatedName)
    {
        id = _id;
        translatedName = _translatedName;
    }
}
