/*
 * Drives the armory panel where the player browses, buys and selects modifications for the item
 * currently chosen in ArmoryManager. Activate picks the first mod-type button that applies to that
 * item and passes its type to SetModType. SetModType loads that button's element list and stats
 * pack, runs Initialize to read the saved per-mod status array and current mod from
 * ItemUnlocksData, then draws through SetPanel. Swipe steps in a circle through the mods whose
 * status is above zero, and UnlockMod or ActivateMod write a new status back and re-run
 * Initialize. Three ids are kept apart: activePanelId indexes availableMods, activeModId indexes
 * the saved array and panelElements, and activatedModId is the mod stored as current.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemModificationPanel : MonoBehaviour
{
    /// <summary>
    /// Mod category currently shown; SetModType sets it, and Initialize uses it to pick which
    /// saved-data fields to read.
    /// </summary>
    public ItemUnlocksData.ModType modType;
    public ItemUnlocksData.ItemType itemType;

    public Text modTypeText;
    public Text itemNameText;
    public Text modPriceText;
    public Image itemImage;
    public Image lockedImage;
    public Image itemImageLeft;
    public Image lockedImageLeft;
    public Image itemImageRight;
    public Image lockedImageRight;
    public Button purchaseButton;
    public Button activateButton;

    public RectTransform activatedText;
    public RectTransform activeTransform;

    public ItemModificationButton[] itemModButtons;
    public GameObject[] placeholders;

    /// <summary>
    /// Full element list of the selected mod-type button, indexed by mod id. It is the button's own
    /// list object, so Initialize writes statusId and modId into elements the button also holds.
    /// </summary>
    public List<WeaponModPanelElement> panelElements = new List<WeaponModPanelElement>();
    /// <summary>
    /// Elements of panelElements whose saved status is above zero, kept in ascending mod id order;
    /// Swipe and GetNextElement index it by activePanelId.
    /// </summary>
    public List<WeaponModPanelElement> availableMods = new List<WeaponModPanelElement>();

    private RectTransform imageRectTransform;
    private RectTransform imageLeftRectTransform;
    private RectTransform imageRightRectTransform;

    private ItemModificationButton itemModButton;
    private ItemModificationButton activeItemModButton;

    private WeaponDataModel weaponDataModel;
    private CharacterDataModel characterDataModel;
    private DroneDataModel droneDataModel;
    private VehicleDataModel vehicleDataModel;
    private ArmoryManager armoryManager;

    private WeaponModPanelElement weaponModPanelElement;
    private WeaponModPanelElement weaponModPanelElementPrev;
    private WeaponModPanelElement weaponModPanelElementNext;

    private ItemStatsModel itemStatsModel;
    private ModStatsModel[] itemModsData;

    /// <summary>
    /// Position inside availableMods, not a mod id.
    /// </summary>
    [SerializeField] private int activePanelId;
    /// <summary>
    /// Index into the saved status array, panelElements and itemModsData.
    /// </summary>
    [SerializeField] private int activeModId;
    /// <summary>
    /// Mod id stored as current for the item, as read by Initialize.
    /// </summary>
    [SerializeField] private int activatedModId;
    [SerializeField] private int activeModStatusId; // 1 - locked, 2 - unlocked, 3 - activated
    [SerializeField] private int activeItemId;

    private int modsCount;
    private int modStatus;
    private int modPrice;
    /// <summary>
    /// Number of mod-type buttons that apply to the current item, counted by Activate.
    /// </summary>
    private int modsButtonsCount;

    private bool initialized;
    private int[] savedModData = null;

    /// <summary>
    /// Values found in the saved status array; an entry of 0 leaves that mod out of availableMods.
    /// </summary>
    private const int LOCKED_EXIST = 1;
    private const int UNLOCKED = 2;
    private const int ACTIVATED = 3;

    private bool modSelected;
    private bool componentsFound;

    // initialization
    private void Awake()
    {
        FindComponents();
    }

    public void Activate()
    {
        // Activate can run before Awake has found the components, so this guard makes sure
        // armoryManager and the image transforms exist first.
        if (!componentsFound)
        {
            FindComponents();
        }

        itemType = armoryManager.UnlockItemType;
        activeItemId = armoryManager.ActiveItemId;

        modSelected = false;
        activeItemModButton = null;

        // Counts every button that applies to the item but passes only the first one to
        // SetModType. If none applies, no mod type is loaded and the panel keeps its previous
        // state.
        modsButtonsCount = 0;
        for (int i = 0; i < itemModButtons.Length; i++)
        {
            itemModButton = itemModButtons[i];

            if (itemModButton.CheckActive(itemType, activeItemId))
            {
                if (!modSelected)
                {
                    //select first active
                    modSelected = true;
                    SetModType(itemModButton.modType);
                }

                modsButtonsCount++;
            }
        }

        // Placeholders pad the button row to five slots. With 3 active buttons, placeholders 0 and
        // 1 are shown and the rest hidden; with 5 or more, all are hidden.
        for (int i = 0; i < placeholders.Length; i++)
        {
            if (i < (5 - modsButtonsCount))
            {
                placeholders[i].SetActive(true);
            }
            else
            {
                placeholders[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only the first button whose modType matches is used; if no button matches, nothing changes.
    /// Initialize must run before SetPanel, because SetPanel draws weaponModPanelElement and
    /// activeModStatusId, which Initialize sets.
    /// </summary>
    public void SetModType(ItemUnlocksData.ModType _modType)
    {
        for (int i = 0; i < itemModButtons.Length; i++)
        {
            itemModButton = itemModButtons[i];

            if (itemModButton.modType == _modType)
            {
                modType = _modType;
                itemType = itemModButton.itemType;

                panelElements = itemModButton.panelElements;
                itemModsData = ItemsStatsContainer.GetModsStatsPack(modType);

                Initialize();

                //save current for redraw
                activeItemModButton = itemModButton;
                activeItemModButton.SetActiveSprite(activeTransform);

                //load curent on screen
                SetPanel();

                break;
            }
        }
    }

    /// <summary>
    /// Moves one step through availableMods with wrap-around. With 4 mods, moving right from
    /// position 3 gives 0, and moving left from 0 gives 3.
    /// </summary>
    public void Swipe(bool swipeRight)
    {
        if (swipeRight)
        {
            //change active mod id
            if ((activePanelId + 1) >= modsCount)
            {
                activePanelId = 0;
            }
            else
            {
                activePanelId++;
            }
        }
        else
        {
            //change active mod id
            if ((activePanelId - 1) < 0)
            {
                activePanelId = modsCount - 1;
            }
            else
            {
                activePanelId--;
            }
        }

        weaponModPanelElement = availableMods[activePanelId];
        activeModId = weaponModPanelElement.modId;

        // usually activeModStatusId = weaponModPanelElement.statusId;
        // but just in case, check also
        activeModStatusId = weaponModPanelElement.statusId;
        // Landing on an unlocked mod that is not the stored one writes it back through
        // ActivateMod. Initialize inside it then re-reads activeModId, activatedModId and
        // activePanelId from the store, so the stats change and SetPanel below use whatever the
        // store now reports. A locked mod keeps LOCKED_EXIST, so SetPanel shows the purchase
        // button for it.
        if (activeModStatusId == UNLOCKED && activeModId != activatedModId)
        {
            ActivateMod();
        }
        else if (activeModId == activatedModId)
        {
            activeModStatusId = ACTIVATED;
        }

        ItemsStatsContainer.ChangeModsStats(modType, activeModId);
        SetPanel();
    }

    /// <summary>
    /// Returns the neighbour of the current position using the same wrap-around as Swipe, without
    /// moving. With a single available mod, both neighbours are the current element.
    /// </summary>
    private WeaponModPanelElement GetNextElement(bool _right)
    {
        int ID = 0;

        //change active mod id
        if (_right)
        {
            if ((activePanelId + 1) >= modsCount)
            {
                ID = 0;
            }
            else
            {
                ID = activePanelId + 1;
            }
        }
        else
        {
            if ((activePanelId - 1) < 0)
            {
                ID = modsCount - 1;
            }
            else
            {
                ID = activePanelId - 1;
            }
        }

        return availableMods[ID];
    }

    /// <summary>
    /// Reloads state through Initialize but does not redraw; in Swipe, the SetPanel call that
    /// follows does the redraw.
    /// </summary>
    public void ActivateMod()
    {
        ItemUnlocksData.UnlockMod(itemType, modType, activeItemId, activeModId, UNLOCKED);
        Initialize();
    }

    /// <summary>
    /// modPrice is the value SetButtonPrice last computed, which happens when SetPanel shows a
    /// locked mod, so it is the price of the mod on screen. A balance equal to the price is enough.
    /// Otherwise nothing is charged or written, and the get-crystals screen opens instead.
    /// </summary>
    public void UnlockMod()
    {
        // check if have enough cash
        if (CurrencyExpManager.GetCurrencyCount() >= modPrice)
        {

            // substract cash
            CurrencyExpManager.ChangeCurrencyCount(-modPrice);

            // unlock item
            ItemUnlocksData.UnlockMod(itemType, modType, activeItemId, activeModId, ACTIVATED);

            Initialize();
            SetPanel();
        }
        else
        {
            ObjectFinder.GetMenuManager().ShowGetCrystalsScreen();
        }

    }

    public void GoToId(int targetId)
    {
    }

    /// <summary>
    /// Expects SetModType and Initialize to have set activeItemModButton and weaponModPanelElement.
    /// Draws the centre element, its button and lock overlay, and pushes the mod to ArmoryManager.
    /// It then fills the left and right previews from the wrap-around neighbours.
    /// </summary>
    private void SetPanel()
    {
        modTypeText.text = activeItemModButton.modTypeText.text;
        itemNameText.text = weaponModPanelElement.elementName;
        itemImage.sprite = weaponModPanelElement.elementSprite;

        SetButtonMode(activeModStatusId);

        lockedImage.enabled = (activeModStatusId == LOCKED_EXIST) ? true : false;

        armoryManager.ActivateWeaponMod(modType, activeModId);
        armoryManager.UpdateInfoPannel(false);

        // The mod-type button is refreshed only when the shown mod is not locked.
        if (activeItemModButton != null && activeModStatusId > LOCKED_EXIST)
        {
            activeItemModButton.RefreshButton(activeModId);
        }

        // Material mods get their images enlarged 30 units past the parent on every side. Other
        // types, including VehicleMaterial, are inset by 5 units.
        if (modType == ItemUnlocksData.ModType.CharacterMaterial || modType == ItemUnlocksData.ModType.WeaponMaterial || modType == ItemUnlocksData.ModType.DroneMaterial)
        {
            imageRectTransform.offsetMax = new Vector2(30, 30);
            imageRectTransform.offsetMin = new Vector2(-30, -30);

            imageLeftRectTransform.offsetMax = new Vector2(30, 30);
            imageLeftRectTransform.offsetMin = new Vector2(-30, -30);

            imageRightRectTransform.offsetMax = new Vector2(30, 30);
            imageRightRectTransform.offsetMin = new Vector2(-30, -30);
        }
        else
        {
            imageRectTransform.offsetMax = new Vector2(-5, -5);
            imageRectTransform.offsetMin = new Vector2(5, 5);

            imageLeftRectTransform.offsetMax = new Vector2(-5, -5);
            imageLeftRectTransform.offsetMin = new Vector2(5, 5);

            imageRightRectTransform.offsetMax = new Vector2(-5, -5);
            imageRightRectTransform.offsetMin = new Vector2(5, 5);
        }


        weaponModPanelElementPrev = GetNextElement(false);
        weaponModPanelElementNext = GetNextElement(true);

        itemImageLeft.sprite = weaponModPanelElementPrev.elementSprite;
        itemImageRight.sprite = weaponModPanelElementNext.elementSprite;

        lockedImageLeft.enabled = (weaponModPanelElementPrev.statusId == LOCKED_EXIST) ? true : false;
        lockedImageRight.enabled = (weaponModPanelElementNext.statusId == LOCKED_EXIST) ? true : false;
    }

    /// <summary>
    /// Hides all three controls before showing the one that matches the status; any other value,
    /// such as 0, leaves all three hidden.
    /// </summary>
    private void SetButtonMode(int buttonModeId)
    {
        activatedText.gameObject.SetActive(false);
        purchaseButton.gameObject.SetActive(false);
        activateButton.gameObject.SetActive(false);

        switch (buttonModeId)
        {
            case LOCKED_EXIST:
                SetButtonPrice();
                purchaseButton.gameObject.SetActive(true);
                break;
            case UNLOCKED:
                activateButton.gameObject.SetActive(true);
                break;
            case ACTIVATED:
                activatedText.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    private void SetButtonPrice()
    {
        // The price is a share of the item's price, looked up by mod id rather than panel
        // position. A proportion of 0.25 on a 1000 item gives 250, and 0.15 on 999 gives 149.85,
        // which rounds to 150.
        modPrice = Mathf.RoundToInt(itemModsData[activeModId].priceProportion * armoryManager.ActiveItemPrice);


        modPriceText.text = modPrice.ToString();
    }

    /// <summary>
    /// Reads the item's saved data, chosen first by itemType and then by modType, to get the stored
    /// current mod and its per-mod status array. Both activeModId and activatedModId start as the
    /// stored mod.
    /// </summary>
    public bool Initialize()
    {
        activeItemId = armoryManager.ActiveItemId;

        if (itemType == ItemUnlocksData.ItemType.Weapon)
        {
            weaponDataModel = ItemUnlocksData.GetWeaponData(activeItemId);

            switch (modType)
            {
                case ItemUnlocksData.ModType.WeaponBarrelAttachment:
                    activeModId = weaponDataModel.ba;
                    activatedModId = activeModId;
                    savedModData = weaponDataModel.bad;
                    break;
                case ItemUnlocksData.ModType.WeaponLaserSight:
                    activeModId = weaponDataModel.ls;
                    activatedModId = activeModId;
                    savedModData = weaponDataModel.lsd;
                    break;
                case ItemUnlocksData.ModType.WeaponTargetingSystem:
                    activeModId = weaponDataModel.ts;
                    activatedModId = activeModId;
                    savedModData = weaponDataModel.tsd;
                    break;
                case ItemUnlocksData.ModType.WeaponAmmoType:
                    activeModId = weaponDataModel.aa;
                    activatedModId = activeModId;
                    savedModData = weaponDataModel.aad;
                    break;
                case ItemUnlocksData.ModType.WeaponMaterial:
                    activeModId = weaponDataModel.mt;
                    activatedModId = activeModId;
                    savedModData = weaponDataModel.mtd;
                    break;
            }
        }
        else if (itemType == ItemUnlocksData.ItemType.Character)
        {
            characterDataModel = ItemUnlocksData.GetCharacterData(activeItemId);

            switch (modType)
            {
                case ItemUnlocksData.ModType.CharacterMaterial:
                    activeModId = characterDataModel.mt;
                    activatedModId = activeModId;
                    savedModData = characterDataModel.mtd;
                    itemType = ItemUnlocksData.ItemType.Character;
                    break;
                default:
                    break;
            }
        }
        else if (itemType == ItemUnlocksData.ItemType.Drone)
        {
            droneDataModel = ItemUnlocksData.GetDroneData(activeItemId);

            switch (modType)
            {
                case ItemUnlocksData.ModType.DroneMaterial:
                    activeModId = droneDataModel.mt;
                    activatedModId = activeModId;
                    savedModData = droneDataModel.mtd;
                    itemType = ItemUnlocksData.ItemType.Drone;
                    break;
                default:
                    break;
            }
        }
        else if (itemType == ItemUnlocksData.ItemType.Vehicle)
        {
            vehicleDataModel = ItemUnlocksData.GetVehicleData(activeItemId);

            switch (modType)
            {
                case ItemUnlocksData.ModType.VehicleMaterial:
                    activeModId = vehicleDataModel.mt;
                    activatedModId = activeModId;
                    savedModData = vehicleDataModel.mtd;
                    itemType = ItemUnlocksData.ItemType.Vehicle;
                    break;
                default:
                    break;
            }
        }

        // An array with entries re-enables a hidden panel. An empty one hides the panel and
        // returns false before availableMods is rebuilt.
        if (savedModData.Length > 0 && !gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        else if (savedModData.Length == 0)
        {
            gameObject.SetActive(false);
            return false;
        }

        availableMods.Clear();

        int c = panelElements.Count;

        // Stops at the shorter of the saved array and panelElements: 6 saved entries with 4
        // elements fill only ids 0 to 3. Each element's modId is its index in the array.
        for (int i = 0; i < savedModData.Length; i++)
        {
            if (i >= c)
            {
                break;
            }

            modStatus = savedModData[i];
            panelElements[i].statusId = modStatus;
            panelElements[i].modId = i;

            if (modStatus > 0)
            {
                availableMods.Add(panelElements[i]);
            }
        }

        modsCount = availableMods.Count;

        // Finds the position of the stored mod among the available ones; if it is not there,
        // activePanelId keeps its previous value.
        for (int i = 0; i < modsCount; i++)
        {
            if (availableMods[i].modId == activeModId)
            {
                activePanelId = i;
                break;
            }
        }

        weaponModPanelElement = availableMods[activePanelId];
        activeModId = weaponModPanelElement.modId;
        activeModStatusId = weaponModPanelElement.statusId;
        // The stored mod is shown as activated whatever its entry in the status array says.
        if (activeModId == activatedModId)
        {
            activeModStatusId = ACTIVATED;
        }

        armoryManager.LoadSavedItemMods(armoryManager.ActiveItemType, activeItemId);

        return true;
    }

    /// <summary>
    /// Resets the mod and panel positions and caches ArmoryManager and the three image
    /// RectTransforms that SetPanel resizes. It then flags completion so Activate does not repeat
    /// the work.
    /// </summary>
    private void FindComponents()
    {
        activeModId = 0;
        activePanelId = 0;

        armoryManager = ObjectFinder.GetArmorymanager();

        imageRectTransform = itemImage.rectTransform;
        imageLeftRectTransform = itemImageLeft.rectTransform;
        imageRightRectTransform = itemImageRight.rectTransform;

        componentsFound = true;
    }
}
