/*
 * Returns the fixed price of an item, looked up by item id in semicolon-separated price strings.
 * The strings are split into arrays once, on the first CheckPrice call, and the arrays are reused
 * after that.
 */
using UnityEngine;

public class PriceChecker : MonoBehaviour {
    /// <summary>
    /// Index i holds the price of item id i; primary, secondary and special weapons all share this
    /// one list.
    /// </summary>
    private static string pricesWeapons = "0;2;5;7;10;15;15;25;25;50;25;25;25;0;0;0;0;0;0;0;0;5;7;10;15;7;15;25;25;50;0;7;10;7;25;10;25;25;50;15;15";
    private static string pricesPlayerModel = "0;0;10;10;7;10;15;15;7;10;15;15";
    private static string pricesSuppotDrone = "0;5;5;5;10;10;15;20;20;15;25;25;20;15;15;7";
    private static string pricesMaterial = "0;10;10;10;10;10;10;10;10;10;10;10;10;10;10;10;10;10;10;10;10;25;25;25;25;25;50;50;50;50;50;50;50;50;50;50;50";

    private static string[] pricesWeaponsArr;
    private static string[] pricesPlayerModelArr;
    private static string[] pricesSuppotDroneArr;
    private static string[] pricesMaterialArr;

    private static bool initialized = false;

    static void Initialize() {
        char delimiter = ';';

        pricesWeaponsArr = pricesWeapons.Split(delimiter);
        pricesPlayerModelArr = pricesPlayerModel.Split(delimiter);
        pricesSuppotDroneArr = pricesSuppotDrone.Split(delimiter);
        pricesMaterialArr = pricesMaterial.Split(delimiter);

        

        initialized = true;
    }


    /// <summary>
    /// Any item type not matched earlier falls through to the material list. An itemId outside its
    /// list throws IndexOutOfRangeException. For example, player model id 3 returns 10, the fourth
    /// entry.
    /// </summary>
    public static int CheckPrice(ArmoryManager.ItemType itemType, int itemId, int price) {
        if (!initialized)
            Initialize();

        if (itemType == ArmoryManager.ItemType.Primary || itemType == ArmoryManager.ItemType.Secondary || itemType == ArmoryManager.ItemType.Special) {
            // E.g. itemId 9 parses the tenth entry, 50.
            return int.Parse(pricesWeaponsArr[itemId]);
        }
        else if (itemType == ArmoryManager.ItemType.PlayerModel) {
            return int.Parse(pricesPlayerModelArr[itemId]);
        }
        else if (itemType == ArmoryManager.ItemType.SuppotDrone) {
            return int.Parse(pricesSuppotDroneArr[itemId]);
        }
        else {
            return int.Parse(pricesMaterialArr[itemId]);
        }
    }
}
