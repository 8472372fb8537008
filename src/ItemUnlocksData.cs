using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


using UnityEngine.SceneManagement;


public class ItemUnlocksData : MonoBehaviour {
	// ====== STATIC ======
	private static ItemUnlocksData _instance;
	
	// == WEAPON == //
	private WeaponDataModel baseWeaponDataModel;
	private WeaponDataModel tempWeaponDataModel;

	// == CHARACTERS == //
	private CharacterDataModel baseCharacterDataModel;
	private CharacterDataModel tempCharacterDataModel;

	// == DRONES == //
	private DroneDataModel baseDroneDataModel;
	private DroneDataModel tempDroneDataModel;

	// == VEHICLES == //
	private VehicleDataModel baseVehicleDataModel;
	private VehicleDataModel tempVehicleDataModel;
	
	// == ABILITIES == //
	private AbilityDataModel baseAbilityDataModel;
	private AbilityDataModel tempAbilityDataModel;

	// == GRENADES == //
	private GrenadeDataModel baseGrenadeDataModel;
	private GrenadeDataModel tempGrenadeDataModel;
	

	private WeaponListContainer weaponListContainer;
	private DroneListContainer droneListContainer;
	private CharacterListContainer characterListContainer;
	private VehicleListContainer vehicleListContainer;
	private AbilityListContainer abilityListContainer;
	private GrenadeListContainer grenadeListContainer;

	public enum ItemType { Weapon, Character, Drone, Vehicle, SpecialAbility, Grenade, None };
	public enum ModType {WeaponBarrelAttachment, WeaponLaserSight, WeaponTargetingSystem, WeaponAmmoType, WeaponMaterial, WeaponPlaceHolder1, WeaponPlaceHolder2, CharacterMaterial, CharacterPlaceHolder1, CharacterPlaceHolder2, DroneMaterial, DronePlaceHolder1, DronePlaceHolder2, VehicleMaterial, VehiclePlaceHolder1, VehiclePlaceHolder2}



	public List <WeaponDataModel> weaponDataList = new List<WeaponDataModel> ();
	public List <WeaponDataModel> tempWeaponDataList = new List<WeaponDataModel> ();
	
	public List <CharacterDataModel> characterDataList = new List<CharacterDataModel> ();
	public List <CharacterDataModel> tempCharacterDataList = new List<CharacterDataModel> ();

	public List <DroneDataModel> droneDataList = new List<DroneDataModel> ();
	public List <DroneDataModel> tempDroneDataList = new List<DroneDataModel> ();

	public List <VehicleDataModel> vehicleDataList = new List<VehicleDataModel> ();
	public List <VehicleDataModel> tempVehicleDataList = new List<VehicleDataModel> ();

	public List <AbilityDataModel> abilityDataList = new List<AbilityDataModel> ();
	public List <AbilityDataModel> tempAbilityDataList = new List<AbilityDataModel> ();

	public List <GrenadeDataModel> grenadeDataList = new List<GrenadeDataModel> ();
	public List <GrenadeDataModel> tempGrenadeDataList = new List<GrenadeDataModel> ();

	private List <WeaponDataModel> baseDataWeaponsList = new List<WeaponDataModel> ();
	private List <WeaponDataModel> savedDataWeaponsList = new List<WeaponDataModel> ();
	private List <DroneDataModel> baseDataDroneList = new List<DroneDataModel> ();
	private List <DroneDataModel> savedDataDroneList = new List<DroneDataModel> ();
	private List <CharacterDataModel> baseDataCharacterList = new List<CharacterDataModel> ();
	private List <CharacterDataModel> savedDataCharacterList = new List<CharacterDataModel> ();
	private List <VehicleDataModel> baseDataVehicleList = new List<VehicleDataModel> ();
	private List <VehicleDataModel> savedDataVehicleList = new List<VehicleDataModel> ();
	private List <AbilityDataModel> baseDataAbilityList = new List<AbilityDataModel> ();
	private List <AbilityDataModel> savedDataAbilityList = new List<AbilityDataModel> ();
	private List <GrenadeDataModel> baseDataGrenadeList = new List<GrenadeDataModel> ();
	private List <GrenadeDataModel> savedDataGrenadeList = new List<GrenadeDataModel> ();

	public static string wpPPKey = "MapWaypointsData1";
	public static string chPPkey = "MapWaypointsData2";
	public static string drPPKey = "MapWaypointsData3";
	public static string vhPPKey = "MapWaypointsData4";
	public static string abPPKey = "MapWaypointsData5";
	public static string grPPKey = "MapWaypointsData6";
	
	
	private int lastArrayIndex = -1;

	private string key;
	
	private string cloudData;
	private string wpCloudData;
	private string drCloudData;
	private string chCloudData;
	private string vhCloudData;
	private string abCloudData;
	private string grCloudData;

	/// <summary>
	/// Builds the live lists by laying saved progress over the base lists, matched by list
	/// position. When loading locally, the base is a fresh default list and the saved data comes
	/// from PlayerPrefs. When loading from the cloud, the base is whatever is already in memory and
	/// the saved data comes from the split cloud string. The merged result is always written back
	/// to PlayerPrefs at the end, without a cloud sync.
	/// </summary>
	public void InstanceLoadData(bool _fromCloud, string _cloudData){
		// tempList is created here because the compression methods clear and reuse it during the
		// save at the end of this method.
		tempList = new List<int>();

		Debug.Log ("Loading data. From cloud? " + _fromCloud);

		if (!_fromCloud)
		{
            baseDataWeaponsList = CreateEmptyWeaponList();
            savedDataWeaponsList = LoadSavedWeaponList(null);

            baseDataDroneList = CreateEmptyDronesList();
            savedDataDroneList = LoadSavedDronesList(null);

            baseDataCharacterList = CreateEmptyCharacterList();
            savedDataCharacterList = LoadSavedCharacterList(null);

            baseDataVehicleList = CreateEmptyVehiclesList();
            savedDataVehicleList = LoadSavedVehiclesList(null);

            baseDataAbilityList = CreateEmptyAbilitiesList();
            savedDataAbilityList = LoadSavedAbilitiesList(null);

            baseDataGrenadeList = CreateEmptyGrenadeList();
            savedDataGrenadeList = LoadSavedGrenadeList(null);
		}
		else
		{
            // This must run first, because it fills the per-type cloud strings that the calls
            // below read. A missing section comes through as null, and LoadSaved* then falls back
            // to PlayerPrefs.
            ReadCloudData(_cloudData);

            baseDataWeaponsList = weaponDataList;
            savedDataWeaponsList = LoadSavedWeaponList(wpCloudData);

            baseDataDroneList = droneDataList;
            savedDataDroneList = LoadSavedDronesList(drCloudData);

            baseDataCharacterList = characterDataList;
            savedDataCharacterList = LoadSavedCharacterList(chCloudData);

            baseDataVehicleList = vehicleDataList;
            savedDataVehicleList = LoadSavedVehiclesList(vhCloudData);

            baseDataAbilityList = abilityDataList;
            savedDataAbilityList = LoadSavedAbilitiesList(abCloudData);

            baseDataGrenadeList = grenadeDataList;
            savedDataGrenadeList = LoadSavedGrenadeList(grCloudData);
		}

        // A null saved list means nothing was stored for this type, so the base list is used
        // unchanged.
        if (savedDataWeaponsList != null)
        {
            // Saved and base entries are paired by index, so the base list must hold at least as
            // many entries as the saved one. For weapons this is guaranteed because
            // LoadSavedWeaponList always returns a list with the full default length.
            for (int i = 0; i < savedDataWeaponsList.Count; i++)
            {
                tempWeaponDataModel = savedDataWeaponsList[i];
                baseWeaponDataModel = baseDataWeaponsList[i];
                //base data has new values that are better than saved data. 
             
                if (_fromCloud)
                {
                    // For a cloud load, unl takes the higher of the two values, but a base value
                    // of 0 forces 0. The equipped slots ba, ls, ts, aa and mt are taken from the
                    // in-memory data rather than from the cloud.
                    if (baseWeaponDataModel.unl > tempWeaponDataModel.unl)
                    {
                        tempWeaponDataModel.unl = baseWeaponDataModel.unl; //just check if it is not more updated version in cloud
                    }
                    //if locked, need to lock this too. needed if changes to values are given
                    if (baseWeaponDataModel.unl == 0)
                    {
                        tempWeaponDataModel.unl = 0;
                    }
                   
                    tempWeaponDataModel.ba=baseWeaponDataModel.ba;
                    tempWeaponDataModel.ls=baseWeaponDataModel.ls;
                    tempWeaponDataModel.ts=baseWeaponDataModel.ts;
                    tempWeaponDataModel.aa=baseWeaponDataModel.aa;
                    tempWeaponDataModel.mt=baseWeaponDataModel.mt;
                   
                }
                
                //first check if there was  a new mod added to arrays, then combine them, choosing greater values
                tempWeaponDataModel.bad=CombineArrays(tempWeaponDataModel.bad, baseWeaponDataModel.bad);
                tempWeaponDataModel.lsd=CombineArrays(tempWeaponDataModel.lsd, baseWeaponDataModel.lsd);
                tempWeaponDataModel.tsd=CombineArrays(tempWeaponDataModel.tsd, baseWeaponDataModel.tsd);
                tempWeaponDataModel.aad=CombineArrays(tempWeaponDataModel.aad, baseWeaponDataModel.aad);
                // mtd is stored compressed as a list of indexes, so it is expanded here rather
                // than combined.
                tempWeaponDataModel.mtd=DecompressArray(tempWeaponDataModel.mtd, baseWeaponDataModel.mtd);

               
                // Writing back by index keeps the list order, and therefore the lookups by id,
                // unchanged.
                baseDataWeaponsList[i] = tempWeaponDataModel;
            }
        }
        weaponDataList = baseDataWeaponsList;

        //DRONES--------------------
        //---------------

        if (savedDataDroneList != null)
        {
            // Same merge as weapons, but only unl, mt and mtd are handled. LoadSavedDronesList
            // returns the stored list without padding, so index i must also exist in the base
            // list.
            for (int i = 0; i < savedDataDroneList.Count; i++)
            {
                tempDroneDataModel = savedDataDroneList[i];
                baseDroneDataModel = baseDataDroneList[i];
                //base data has new values that are better than saved data. 
             
                if (_fromCloud)
                {
                    if (baseDroneDataModel.unl > tempDroneDataModel.unl)
                    {
                        tempDroneDataModel.unl = baseDroneDataModel.unl; //just check if it is not more updated version in cloud
                    }
                    //if locked, need to lock this too. needed if changes to values are given
                    if (baseDroneDataModel.unl == 0)
                    {
                        tempDroneDataModel.unl = 0;
                    }
                   
                    tempDroneDataModel.mt=baseDroneDataModel.mt;
                    
                   
                }
                tempDroneDataModel.mtd=DecompressArray(tempDroneDataModel.mtd, baseDroneDataModel.mtd);
                baseDataDroneList[i] = tempDroneDataModel;
            }
        }
        droneDataList = baseDataDroneList;

        //CHARACTERS--------------------
        //---------------

        if (savedDataCharacterList != null)
        {
            // Same merge pattern as drones, applied to characters.
            for (int i = 0; i < savedDataCharacterList.Count; i++)
            {
                tempCharacterDataModel = savedDataCharacterList[i];
                baseCharacterDataModel = baseDataCharacterList[i];
                //base data has new values that are better than saved data. 
             
                if (_fromCloud)
                {
                    if (baseCharacterDataModel.unl > tempCharacterDataModel.unl)
                    {
                        tempCharacterDataModel.unl = baseCharacterDataModel.unl; //just check if it is not more updated version in cloud
                    }
                    //if locked, need to lock this too. needed if changes to values are given
                    if (baseCharacterDataModel.unl == 0)
                    {
                        tempCharacterDataModel.unl = 0;
                    }
                   
                    tempCharacterDataModel.mt=baseCharacterDataModel.mt;
                    
                   
                }
                tempCharacterDataModel.mtd=DecompressArray(tempCharacterDataModel.mtd, baseCharacterDataModel.mtd);
                baseDataCharacterList[i] = tempCharacterDataModel;
            }
        }
        characterDataList = baseDataCharacterList;

        //VEHICLES--------------------
        //---------------

        if (savedDataVehicleList != null)
        {
            // Same merge pattern as drones, applied to vehicles.
            for (int i = 0; i < savedDataVehicleList.Count; i++)
            {
                tempVehicleDataModel = savedDataVehicleList[i];
                baseVehicleDataModel = baseDataVehicleList[i];
                //base data has new values that are better than saved data. 
             
                if (_fromCloud)
                {
                    if (baseVehicleDataModel.unl > tempVehicleDataModel.unl)
                    {
                        tempVehicleDataModel.unl = baseVehicleDataModel.unl; //just check if it is not more updated version in cloud
                    }
                    //if locked, need to lock this too. needed if changes to values are given
                    if (baseVehicleDataModel.unl == 0)
                    {
                        tempVehicleDataModel.unl = 0;
                    }
                   
                    tempVehicleDataModel.mt=baseVehicleDataModel.mt;
                    
                   
                }
                tempVehicleDataModel.mtd=DecompressArray(tempVehicleDataModel.mtd, baseVehicleDataModel.mtd);
                baseDataVehicleList[i] = tempVehicleDataModel;
            }
        }
        vehicleDataList = baseDataVehicleList;

        //ABILITIES--------------------
        //---------------

        if (savedDataAbilityList != null)
        {
            // Abilities have no mods, so only unl is merged.
            for (int i = 0; i < savedDataAbilityList.Count; i++)
            {
                tempAbilityDataModel = savedDataAbilityList[i];
                baseAbilityDataModel = baseDataAbilityList[i];
                //base data has new values that are better than saved data. 
             
                if (_fromCloud)
                {
                    if (baseAbilityDataModel.unl > tempAbilityDataModel.unl)
                    {
                        tempAbilityDataModel.unl = baseAbilityDataModel.unl; //just check if it is not more updated version in cloud
                    }
                    //if locked, need to lock this too. needed if changes to values are given
                    if (baseAbilityDataModel.unl == 0)
                    {
                        tempAbilityDataModel.unl = 0;
                    }
                   
                }
                
                baseDataAbilityList[i] = tempAbilityDataModel;
            }
        }
        abilityDataList = baseDataAbilityList;

        //GRENADES--------------------
        //---------------

        if (savedDataGrenadeList != null)
        {
            // Grenades have no mods, so only unl is merged.
            for (int i = 0; i < savedDataGrenadeList.Count; i++)
            {
                tempGrenadeDataModel = savedDataGrenadeList[i];
                baseGrenadeDataModel = baseDataGrenadeList[i];
                //base data has new values that are better than saved data. 
             
                if (_fromCloud)
                {
                    if (baseGrenadeDataModel.unl > tempGrenadeDataModel.unl)
                    {
                        tempGrenadeDataModel.unl = baseGrenadeDataModel.unl; //just check if it is not more updated version in cloud
                    }
                    //if locked, need to lock this too. needed if changes to values are given
                    if (baseGrenadeDataModel.unl == 0)
                    {
                        tempGrenadeDataModel.unl = 0;
                    }
                   
                }
                
                baseDataGrenadeList[i] = tempGrenadeDataModel;
            }
        }
        grenadeDataList = baseDataGrenadeList;
        // Saves the merged state so the next local load starts from it.
        InstanceSaveDataAll ();
	}
	
	//This is for dealing with new items added. New items could have values that are greater than the values saved in the cloud or in the local savings. 
	//This combines the arrays, but only leaving values that are better, and leaving new values in the array.
	private int valNew;
	private int valBase;
	/// <summary>
	/// Merges a saved mod-state array into the built-in one, index by index, and returns the
	/// built-in array written in place. The built-in length always wins: extra saved entries are
	/// dropped and missing ones keep the built-in value.
	/// </summary>
	private int[] CombineArrays(int[]_newArray, int[]_baseArray)
	{
		for (int i = 0; i < _baseArray.Length; i++) {
			valBase = _baseArray[i];

			if (i >= _newArray.Length) {
				valNew = valBase;
			} else {
				valNew = _newArray[i];
			}

			// A built-in 0 is never raised, so an entry the defaults hold at 0 stays 0 whatever
			// was saved. Otherwise the greater value is kept. Example: saved {2, 1}, built-in {2,
			// 0, 1} gives {2, 0, 1}.
			if (valBase != 0 && valNew > valBase) {
				_baseArray [i] = valNew;
			}
		}
		return _baseArray;
	}

	
	/// <summary>
	/// Reverses the compression done before saving. _newArr holds the indexes that were above 1,
	/// and each of those is set to 2 in the built-in array. Example: saved {0, 3}, built-in {2, 1,
	/// 1, 1} gives {2, 1, 1, 2}.
	/// </summary>
	private int[] DecompressArray(int[]_newArr, int[]_baseArr)
	{
		int id = 0;
		// An empty saved list means nothing above 1 was stored, so the built-in defaults are used
		// as they are.
		if (_newArr.Length == 0) {

			return _baseArr;
		}
		for (int i = 0; i < _newArr.Length; i++) {
			id = _newArr[i];
			// Indexes beyond the built-in array are skipped, so a saved entry for a slot that no
			// longer exists cannot throw.
			if (id > _baseArr.Length - 1) {		//not to be more than the array size
				continue;
			}
			// A built-in 0 is left at 0, the same rule CombineArrays keeps.
			if (_baseArr [id] != 0) {
				_baseArr [id] = 2;		//we know it is already unlocked and selected as greater than 1
			}
		}
		return _baseArr;
	}

	private int[] tempArr;
	/// <summary>
	/// Turns each mtd array into the list of indexes whose value is above 1, which DecompressArray
	/// later expands again. Example: {2, 1, 1, 2} becomes {0, 3}. The models are structs, so the
	/// compressed copies go to the shared tempWeaponDataList, which is cleared and refilled, and the
	/// live models keep their whole arrays. Values of 1 are not stored; they come back from the
	/// defaults on load.
	/// </summary>
	public List <WeaponDataModel> CompressWeaponData(List <WeaponDataModel> _data)
	{
		tempWeaponDataList.Clear ();
		for (int j = 0; j < _data.Count; j++) {
			tempWeaponDataModel = _data [j];
			tempArray = tempWeaponDataModel.mtd;

			tempList.Clear ();

			for (int i = 0; i < tempArray.Length; i++) {
				if (tempArray [i] > 1) {
					tempList.Add (i);
				}
			}
			tempWeaponDataModel.mtd = tempList.ToArray ();
			tempWeaponDataList.Add (tempWeaponDataModel);

		}
		return tempWeaponDataList;
	}

	/// <summary>
	/// Same compression as CompressWeaponData, applied to drone mtd arrays.
	/// </summary>
	public List <DroneDataModel> CompressDroneData(List <DroneDataModel> _data)
	{
		tempDroneDataList.Clear ();
		for (int j = 0; j < _data.Count; j++) {
			tempDroneDataModel = _data [j];
			tempArray = tempDroneDataModel.mtd;

			tempList.Clear ();

			for (int i = 0; i < tempArray.Length; i++) {
				if (tempArray [i] > 1) {
					tempList.Add (i);
				}
			}
			tempDroneDataModel.mtd = tempList.ToArray ();
			tempDroneDataList.Add (tempDroneDataModel);

		}
		return tempDroneDataList;
	}

	/// <summary>
	/// Same compression as CompressWeaponData, applied to character mtd arrays.
	/// </summary>
	public List <CharacterDataModel> CompressCharacterData(List <CharacterDataModel> _data)
	{
		tempCharacterDataList.Clear ();
		for (int j = 0; j < _data.Count; j++) {
			tempCharacterDataModel = _data [j];
			tempArray = tempCharacterDataModel.mtd;

			tempList.Clear ();

			for (int i = 0; i < tempArray.Length; i++) {
				if (tempArray [i] > 1) {
					tempList.Add (i);
				}
			}
			tempCharacterDataModel.mtd = tempList.ToArray ();
			tempCharacterDataList.Add (tempCharacterDataModel);

		}
		return tempCharacterDataList;
	}

	/// <summary>
	/// Same compression as CompressWeaponData, applied to vehicle mtd arrays.
	/// </summary>
	public List <VehicleDataModel> CompressVehicleData(List <VehicleDataModel> _data)
	{
		tempVehicleDataList.Clear ();
		for (int j = 0; j < _data.Count; j++) {
			tempVehicleDataModel = _data [j];
			tempArray = tempVehicleDataModel.mtd;

			tempList.Clear ();

			for (int i = 0; i < tempArray.Length; i++) {
				if (tempArray [i] > 1) {
					tempList.Add (i);
				}
			}
			tempVehicleDataModel.mtd = tempList.ToArray ();
			tempVehicleDataList.Add (tempVehicleDataModel);

		}
		return tempVehicleDataList;
	}

	//Save the individual item data list into the playerprefs. 
	public void InstanceSaveData(ItemType _itemType, bool _saveToCloud)
	{
        
		// Weapon, character, drone and vehicle data is compressed before it is serialized.
		// Abilities and grenades are serialized as they are. Compression works on copies, so the
		// in-memory mtd arrays stay whole.
		switch(_itemType)
		{
		case ItemType.Weapon:
		{	
			tempWeaponDataList = CompressWeaponData(weaponDataList);
			weaponListContainer = new WeaponListContainer(tempWeaponDataList);
			json = JsonUtility.ToJson(weaponListContainer);
			key = wpPPKey;
			break;
		}
		case ItemType.Character:
		{
			tempCharacterDataList = CompressCharacterData(characterDataList);
			characterListContainer = new CharacterListContainer(tempCharacterDataList);
					json = JsonUtility.ToJson(characterListContainer);
			key = chPPkey;
			break;
		}
		case ItemType.Drone:
		{
			tempDroneDataList = CompressDroneData(droneDataList);
			droneListContainer = new DroneListContainer(tempDroneDataList);
					json = JsonUtility.ToJson(droneListContainer);
			key = drPPKey;
			break;
		}
		case ItemType.Vehicle:
		{
			tempVehicleDataList = CompressVehicleData(vehicleDataList);
			vehicleListContainer = new VehicleListContainer(tempVehicleDataList);
					json = JsonUtility.ToJson(vehicleListContainer);
			key = vhPPKey;
			break;
		}
		case ItemType.SpecialAbility:
		{
			abilityListContainer = new AbilityListContainer(abilityDataList);
					json = JsonUtility.ToJson(abilityListContainer);
			key = abPPKey;
			break;
		}
		case ItemType.Grenade:
		{
			grenadeListContainer = new GrenadeListContainer(grenadeDataList);
					json = JsonUtility.ToJson(grenadeListContainer);
			key = grPPKey;
			break;
		}

        }

		// save to playerprefs
		PlayerPrefs.SetString (key, json);
		PlayerPrefs.Save ();

		//save to cloud if autosave parameter active
		if (_saveToCloud) {
			// The cloud sync runs only after PlayerPrefs has been written and flushed.
			GooglePGSHelper.CloudSynchronise();
		}

	}

	/// <summary>
	/// Writes all six types, then calls PlayerPrefs.Save once at the end. It never triggers a cloud
	/// sync.
	/// </summary>
	public void InstanceSaveDataAll()
	{

		//weapons data----------
		//---------------------
		{	
			tempWeaponDataList = CompressWeaponData(weaponDataList);
			weaponListContainer = new WeaponListContainer(tempWeaponDataList);
			json = JsonUtility.ToJson(weaponListContainer);
			key = wpPPKey;
			// save to playerprefs
			PlayerPrefs.SetString (key, json);
		}

		//characters data----------
		//---------------------
		{	
			tempCharacterDataList = CompressCharacterData(characterDataList);
			characterListContainer = new CharacterListContainer(tempCharacterDataList);
			json = JsonUtility.ToJson(characterListContainer);
			key = chPPkey;
			// save to playerprefs
			PlayerPrefs.SetString (key, json);
		}


		//drones data----------
		//---------------------
		{	
			tempDroneDataList = CompressDroneData(droneDataList);
			droneListContainer = new DroneListContainer(tempDroneDataList);
			json = JsonUtility.ToJson(droneListContainer);
			key = drPPKey;
			// save to playerprefs
			PlayerPrefs.SetString (key, json);
		}
		

		//vehicles data----------
		//---------------------
		{	
			tempVehicleDataList = CompressVehicleData(vehicleDataList);
			vehicleListContainer = new VehicleListContainer(tempVehicleDataList);
			json = JsonUtility.ToJson(vehicleListContainer);
			key = vhPPKey;
			// save to playerprefs
			PlayerPrefs.SetString (key, json);
		}

		//abilities data----------
		//---------------------
		{	
			abilityListContainer = new AbilityListContainer(abilityDataList);
			json = JsonUtility.ToJson(abilityListContainer);
			key = abPPKey;
			// save to playerprefs
			PlayerPrefs.SetString (key, json);
		}

		//grenade data----------
		//---------------------
		{	
			grenadeListContainer = new GrenadeListContainer(grenadeDataList);
			json = JsonUtility.ToJson(grenadeListContainer);
			key = grPPKey;
			// save to playerprefs
			PlayerPrefs.SetString (key, json);
		}
		
		// A single flush here covers all six SetString calls above.
		PlayerPrefs.Save ();
		
	}

	//Deserialize the Json data to the respective data list
	private List <WeaponDataModel> WeaponDataDeserializeFromJson(string json) {
		WeaponListContainer container = JsonUtility.FromJson<WeaponListContainer>(json);
		return container.dataList;
	}

	private List <CharacterDataModel> CharacterDataDeserializeFromJson(string json) {
		CharacterListContainer container = JsonUtility.FromJson<CharacterListContainer>(json);
		return container.dataList;
	}

	private List <DroneDataModel> DroneDataDeserializeFromJson(string json) {
		DroneListContainer container = JsonUtility.FromJson<DroneListContainer>(json);
		return container.dataList;
	}

	private List <VehicleDataModel> VehicleDataDeserializeFromJson(string json) {
		VehicleListContainer container = JsonUtility.FromJson<VehicleListContainer>(json);
		return container.dataList;
	}
	private List <AbilityDataModel> AbilityDataDeserializeFromJson(string json) {
		AbilityListContainer container = JsonUtility.FromJson<AbilityListContainer>(json);
		return container.dataList;
	}

	private List <GrenadeDataModel> GrenadeDataDeserializeFromJson(string json) {
		GrenadeListContainer container = JsonUtility.FromJson<GrenadeListContainer>(json);
		return container.dataList;
	}
	

	//get data instances based on ID
	public WeaponDataModel GetWeaponDataInstance(int id)
	{
	
		for (int i = 0; i < weaponDataList.Count; i++) {
			if(weaponDataList[i].id == id)
			{
				lastArrayIndex = i;
				return weaponDataList[i];
			}
		}
		// An unknown id is logged, and the first entry is returned with lastArrayIndex left
		// unchanged. An empty list throws here.
		Debug.LogError ("ID not found in Weapon Data Container: " + id);
		return weaponDataList [0];
	}

	
	public CharacterDataModel GetCharacterDataInstance(int id)
	{
	
		for (int i = 0; i < characterDataList.Count; i++) {
			if(characterDataList[i].id == id)
			{
				lastArrayIndex = i;
				return characterDataList[i];
			}
		}
		Debug.LogError ("ID not found in Character Data Container: " + id);
		return characterDataList [0];
	}

	
	public DroneDataModel GetDroneDataInstance(int id)
	{
	
		for (int i = 0; i < droneDataList.Count; i++) {
			if(droneDataList[i].id == id)
			{
				lastArrayIndex = i;
				return droneDataList[i];
			}
		}
		Debug.LogError ("ID not found in Drone Data Container: " + id);
		return droneDataList [0];
	}

	
	public VehicleDataModel GetVehicleDataInstance(int id)
	{
	
		for (int i = 0; i < vehicleDataList.Count; i++) {
			if(vehicleDataList[i].id == id)
			{
				lastArrayIndex = i;
				return vehicleDataList[i];
			}
		}
		Debug.LogError ("ID not found in Vehicle Data Container: " + id);
		return vehicleDataList [0];
	}

	
	public AbilityDataModel GetAbilityDataInstance(int id)
	{
	
		for (int i = 0; i < abilityDataList.Count; i++) {
			if(abilityDataList[i].id == id)
			{
				lastArrayIndex = i;
				return abilityDataList[i];
			}
		}
		Debug.LogError ("ID not found in Ability Data Container: " + id);
		return abilityDataList [0];
	}

	
	public GrenadeDataModel GetGrenadeDataInstance(int id)
	{
	
		for (int i = 0; i < grenadeDataList.Count; i++) {
			if(grenadeDataList[i].id == id)
			{
				lastArrayIndex = i;
				return grenadeDataList[i];
			}
		}
		Debug.LogError ("ID not found in Grenade Data Container: " + id);
		return grenadeDataList [0];
	}

	//Use these functions in other scripts
	public static WeaponDataModel GetWeaponData(int id) {
		// Static entry points go through the instance property. The first call may create the
		// container and run a local load.
		return instance.GetWeaponDataInstance(id);
	}

	public static CharacterDataModel GetCharacterData(int id) {
		return instance.GetCharacterDataInstance(id);
	}

	public static DroneDataModel GetDroneData(int id) {
		return instance.GetDroneDataInstance(id);
	}

	public static VehicleDataModel GetVehicleData(int id) {
		return instance.GetVehicleDataInstance(id);
	}

	public static AbilityDataModel GetAbilityData(int id) {
		return instance.GetAbilityDataInstance(id);
	}

	public static GrenadeDataModel GetGrenadeData(int id) {
		return instance.GetGrenadeDataInstance(id);
	}

	//use this from shop container to unlock mods
	public static void UnlockMod(ItemType itemType, ModType modType, int id, int modId, int modStatus)
	{
		instance.UnlockModInstance(itemType, modType, id, modId, modStatus);
	}

	//use this from shop container to unlock items
	public static void UnlockItem(ItemType itemType, int id)
	{
		instance.UnlockItemInstance(itemType, id);
	}

	public static void LoadData(bool _fromCloud, string _cloudData)
	{
		instance.InstanceLoadData(_fromCloud, _cloudData);
	}

	public static void SaveData(ItemType _itemType, bool _saveToCloud)
	{
		instance.InstanceSaveData(_itemType, _saveToCloud);
	}

	/// <summary>
	/// Sets unl to 2 for the item with the given editor id, then saves that type locally and
	/// requests a cloud sync.
	/// </summary>
	public void UnlockItemInstance(ItemType _itemType, int _id)
	{
		switch (_itemType)
		{
		case ItemType.Weapon:
		{
			// _id is the id as defined in the editor, this is not the array id, so search the data array to get the data model.
			tempWeaponDataModel = GetWeaponDataInstance (_id);
			// The write-back relies on lastArrayIndex having been set by the lookup just above.
			// Nothing may change it between the lookup and the write.
			tempWeaponDataModel.unl = 2;
			weaponDataList[lastArrayIndex] = tempWeaponDataModel;
			break;
		}
		case ItemType.Character:
		{
			tempCharacterDataModel = GetCharacterDataInstance (_id);
			tempCharacterDataModel.unl = 2;
			characterDataList[lastArrayIndex] = tempCharacterDataModel;
			break;
		}
		case ItemType.Drone:
		{
			tempDroneDataModel = GetDroneDataInstance (_id);
			tempDroneDataModel.unl = 2;
			droneDataList[lastArrayIndex] = tempDroneDataModel;
			break;
		}
		case ItemType.Vehicle:
		{
			tempVehicleDataModel = GetVehicleDataInstance (_id);
			tempVehicleDataModel.unl = 2;
			vehicleDataList[lastArrayIndex] = tempVehicleDataModel;
			break;
		}
		case ItemType.SpecialAbility:
		{
			tempAbilityDataModel = GetAbilityDataInstance (_id);
			tempAbilityDataModel.unl = 2;
			abilityDataList[lastArrayIndex] = tempAbilityDataModel;
			break;
		}
		case ItemType.Grenade:
		{
			tempGrenadeDataModel = GetGrenadeDataInstance (_id);
			tempGrenadeDataModel.unl = 2;
			grenadeDataList[lastArrayIndex] = tempGrenadeDataModel;
			break;
		}
		}
		InstanceSaveData (_itemType, true);

	}

	/// <summary>
	/// _modId is used directly as an index into the mod array and as the equipped value. A
	/// _modStatus of 3 marks the mod as bought (2) before equipping it. Any other status only
	/// equips it.
	/// </summary>
	public void UnlockModInstance(ItemType _itemType, ModType _modType, int _itemId, int _modId, int _modStatus)
	{
		if (_itemType == ItemType.Weapon) {
			//get instance of weapon model
			tempWeaponDataModel = GetWeaponDataInstance (_itemId);

			//if purchased in shop, save as unlocked value -> 2
			//if equipping save as -> 1. 
			if(_modStatus == 3)
			{
				if(_modType == ModType.WeaponBarrelAttachment)
				{
					// This throws if _modId is outside the array for this mod type.
					tempWeaponDataModel.bad[_modId] = 2;
				}
				else if(_modType == ModType.WeaponLaserSight)
				{
					
					tempWeaponDataModel.lsd[_modId] = 2;
				}
				else if(_modType == ModType.WeaponTargetingSystem)
				{
					
					tempWeaponDataModel.tsd[_modId] = 2;
				}
				else if(_modType == ModType.WeaponAmmoType)
				{
					
					tempWeaponDataModel.aad[_modId] = 2;
				}
				else if(_modType == ModType.WeaponMaterial)
				{
					
					tempWeaponDataModel.mtd[_modId] = 2;
				}

			}

			//always save selected mods
			if(_modType == ModType.WeaponBarrelAttachment)
			{
				tempWeaponDataModel.ba = _modId;
			}
			else if(_modType == ModType.WeaponLaserSight)
			{
				tempWeaponDataModel.ls = _modId;
			}
			else if(_modType == ModType.WeaponTargetingSystem)
			{
				tempWeaponDataModel.ts = _modId;
			}
			else if(_modType == ModType.WeaponAmmoType)
			{
				tempWeaponDataModel.aa = _modId;
			}
			else if(_modType == ModType.WeaponMaterial)
			{
				tempWeaponDataModel.mt = _modId;
			}
			weaponDataList[lastArrayIndex] = tempWeaponDataModel;

		}
		else if (_itemType == ItemType.Character) {
			tempCharacterDataModel = GetCharacterDataInstance (_itemId);
			//if purchased in shop, save as unlocked value -> 2
			//if equipping save as -> 1. 
			if(_modStatus == 3)
			{
				if(_modType == ModType.CharacterMaterial)
				{					
					tempCharacterDataModel.mtd[_modId] = 2;
				}
			}
			if(_modType == ModType.CharacterMaterial)
			{
				tempCharacterDataModel.mt = _modId;
			}
			characterDataList[lastArrayIndex] = tempCharacterDataModel;
		}
		else if (_itemType == ItemType.Drone) {
			tempDroneDataModel = GetDroneDataInstance (_itemId);

			//if purchased in shop, save as unlocked value -> 2
			//if equipping save as -> 1. 
			if(_modStatus == 3)
			{
				if(_modType == ModType.DroneMaterial)
				{
					
					tempDroneDataModel.mtd[_modId] = 2;
				}
			}
			if(_modType == ModType.DroneMaterial)
			{
				tempDroneDataModel.mt = _modId;
			}
			droneDataList[lastArrayIndex] = tempDroneDataModel;

		}
		else if (_itemType == ItemType.Vehicle) {
			tempVehicleDataModel = GetVehicleDataInstance (_itemId);
			//if purchased in shop, save as unlocked value -> 2
			//if equipping save as -> 1. 
			if(_modStatus == 3)
			{
				if(_modType == ModType.VehicleMaterial)
				{
					
					tempVehicleDataModel.mtd[_modId] = 2;
				}
			}
			if(_modType == ModType.VehicleMaterial)
			{
				tempVehicleDataModel.mt = _modId;
			}
			vehicleDataList[lastArrayIndex] = tempVehicleDataModel;

		}

		// Only purchases (status 3) request a cloud sync. Equipping saves locally only.
		InstanceSaveData (_itemType, _modStatus == 3);
	}
	
	private int[] tempArray;
	private List<int> tempList;
	private string json;
	/*The data is read from playerprefs if not from the cloud, and from the passed strings if from the cloud */
	private List <WeaponDataModel> LoadSavedWeaponList(string _json)
	{	//if it is unlocked
		if (_json == null) {
			if (PlayerPrefs.HasKey (wpPPKey)) {
				_json = PlayerPrefs.GetString (wpPPKey);
			} else {
				return null;
			}
		}

		// Saved weapons are placed by id onto a full default list, compressed as a save holds it.
		// This keeps the list as long as the defaults, even when older saves hold fewer weapons.
		// Saved ids beyond the default range are dropped.
		List <WeaponDataModel> _weaponModels = new List <WeaponDataModel> (CompressWeaponData(CreateEmptyWeaponList()));
		List <WeaponDataModel> newWeaponsModels = WeaponDataDeserializeFromJson (_json);

		//to avoid list size exception if a new weapon is added to the list, but the userdata is older and has fewer members to a list
		int _id = 0;

		for (int i = 0; i < newWeaponsModels.Count; i++) {
			_id = newWeaponsModels[i].id;

			if(_id < _weaponModels.Count)
			{
				_weaponModels[_id] = newWeaponsModels[i];
			}
			
		}
		
		return _weaponModels;
	}

	private List <CharacterDataModel> LoadSavedCharacterList(string _json)
	{	//if it is unlocked
		if (_json == null) {
			if (PlayerPrefs.HasKey (chPPkey)) {
				_json = PlayerPrefs.GetString (chPPkey);
			} else {
				return null;
			}
		}
		// The stored list is returned as it is, with no padding by id.
		return CharacterDataDeserializeFromJson (_json);
	}

	private List <DroneDataModel> LoadSavedDronesList(string _json)
	{	//if it is unlocked
		if (_json == null) {
			if (PlayerPrefs.HasKey (drPPKey)) {
				_json = PlayerPrefs.GetString (drPPKey);
			} else {
				return null;
			}
		}
		return DroneDataDeserializeFromJson (_json);
	}

	
	private List <VehicleDataModel> LoadSavedVehiclesList(string _json)
	{	//if it is unlocked
		if (_json == null) {
			if (PlayerPrefs.HasKey (vhPPKey)) {
				_json = PlayerPrefs.GetString (vhPPKey);
			} else {
				return null;
			}
		}
		return VehicleDataDeserializeFromJson (_json);
	}

	private List <AbilityDataModel> LoadSavedAbilitiesList(string _json)
	{	//if it is unlocked
		if (_json == null) {
			if (PlayerPrefs.HasKey (abPPKey)) {
				_json = PlayerPrefs.GetString (abPPKey);
			} else {
				return null;
			}
		}
		return AbilityDataDeserializeFromJson (_json);
	}
	
	private List <GrenadeDataModel> LoadSavedGrenadeList(string _json)
	{	//if it is unlocked
		if (_json == null) {
			if (PlayerPrefs.HasKey (grPPKey)) {
				_json = PlayerPrefs.GetString (grPPKey);
			} else {
				return null;
			}
		}
		return GrenadeDataDeserializeFromJson (_json);
	}

	// Create new weapon lists. Only used when there is no data in the cloud, and the PlayerPrefs dont exist
	private List <WeaponDataModel> CreateEmptyWeaponList()
	{
		List <WeaponDataModel> _weaponModels = new List <WeaponDataModel> ();
		_weaponModels.Add (new WeaponDataModel (0, 2, 0, new int[] { 2, 1}, 0, new int[]{2, 1}, 0, new int[]{ 0, 0}, 0, new int[]{ 2, 0, 0, 0, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Hydra
		_weaponModels.Add (new WeaponDataModel (1, 1, 0, new int[] { 2, 1}, 0, new int[]{2, 1}, 0, new int[]{ 0, 0}, 0, new int[]{ 2, 0, 0, 0, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Gladiator
		_weaponModels.Add (new WeaponDataModel (2, 1, 0, new int[] { 2, 1}, 0, new int[]{2, 1}, 0, new int[]{ 0, 0}, 0, new int[]{ 2, 0, 0, 0, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Vector Rocket
		_weaponModels.Add (new WeaponDataModel (3, 1, 0, new int[] { 2, 0}, 0, new int[]{2, 1}, 0, new int[]{ 2, 1}, 0, new int[]{ 2, 1, 1, 1, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Strobe Launcher
		_weaponModels.Add (new WeaponDataModel (4, 1, 0, new int[] { 2, 0}, 0, new int[]{2, 1}, 0, new int[]{ 2, 1}, 0, new int[]{ 2, 1, 1, 1, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Scimitar (Future)
		_weaponModels.Add (new WeaponDataModel (5, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Nova device (Future)
		_weaponModels.Add (new WeaponDataModel (6, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Arrow (Future)
		_weaponModels.Add (new WeaponDataModel (7, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Pulsar (Future)
		_weaponModels.Add (new WeaponDataModel (8, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Blackout (Future)
		_weaponModels.Add (new WeaponDataModel (9, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Whiteout
		_weaponModels.Add (new WeaponDataModel (10, 2, 0, new int[] { 2, 1}, 0, new int[]{2, 1}, 0, new int[]{ 2, 1}, 0, new int[]{ 2, 1, 1, 1, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Vampire
		_weaponModels.Add (new WeaponDataModel (11, 1, 0, new int[] { 2, 1}, 0, new int[]{2, 1}, 0, new int[]{ 2, 1}, 0, new int[]{ 2, 1, 1, 1, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Activity Deconstructor (Future)
		_weaponModels.Add (new WeaponDataModel (12, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Unlimited Toast (Future)
		_weaponModels.Add (new WeaponDataModel (13, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Cyclone
		_weaponModels.Add (new WeaponDataModel (14, 1, 0, new int[] { 2, 1}, 0, new int[]{2, 1}, 0, new int[]{ 2, 1}, 0, new int[]{ 2, 1, 1, 1, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Asp
		_weaponModels.Add (new WeaponDataModel (15, 1, 0, new int[] { 2, 1}, 0, new int[]{2, 1}, 0, new int[]{ 2, 1}, 0, new int[]{ 2, 1, 1, 1, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Barracuda
		_weaponModels.Add (new WeaponDataModel (16, 1, 0, new int[] { 2, 1}, 0, new int[]{2, 1}, 0, new int[]{ 2, 1}, 0, new int[]{ 2, 1, 1, 1, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Orial Tri-Bolt (Future)
		_weaponModels.Add (new WeaponDataModel (17, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Skorpion Vektor (Future)
		_weaponModels.Add (new WeaponDataModel (18, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Ferrule (Future)
		_weaponModels.Add (new WeaponDataModel (19, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Raptor
		_weaponModels.Add (new WeaponDataModel (20, 1, 0, new int[] { 2, 0}, 0, new int[]{2, 1}, 0, new int[]{ 2, 1}, 0, new int[]{ 2, 1, 1, 1, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Night Hawk
		_weaponModels.Add (new WeaponDataModel (21, 1, 0, new int[] { 2, 0}, 0, new int[]{2, 1}, 0, new int[]{ 2, 1}, 0, new int[]{ 2, 1, 1, 1, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Venom-E (Future)
		_weaponModels.Add (new WeaponDataModel (22, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Aristaron Heavy MK2 (Future)
		_weaponModels.Add (new WeaponDataModel (23, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Orbital Strike Platform (Future)
		_weaponModels.Add (new WeaponDataModel (24, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Defalcator (Future)
		_weaponModels.Add (new WeaponDataModel (25, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Maverick
		_weaponModels.Add (new WeaponDataModel (26, 1, 0, new int[] { 2, 1}, 0, new int[]{2, 1}, 0, new int[]{ 2, 1}, 0, new int[]{ 2, 1, 1, 1, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Sentinel
		_weaponModels.Add (new WeaponDataModel (27, 1, 0, new int[] { 2, 1}, 0, new int[]{2, 1}, 0, new int[]{ 2, 1}, 0, new int[]{ 2, 1, 1, 1, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Blitz (Future)
		_weaponModels.Add (new WeaponDataModel (28, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Quasar (Future)
		_weaponModels.Add (new WeaponDataModel (29, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Nova
		_weaponModels.Add (new WeaponDataModel (30, 2, 0, new int[] { 2, 0}, 0, new int[]{2, 0}, 0, new int[]{ 2, 0}, 4, new int[]{ 0, 0, 0, 0, 2, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Star Splitter
		_weaponModels.Add (new WeaponDataModel (31, 1, 0, new int[] { 2, 0}, 0, new int[]{2, 0}, 0, new int[]{ 2, 0}, 4, new int[]{ 0, 0, 0, 0, 2, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//NLR (Future)
		_weaponModels.Add (new WeaponDataModel (32, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Pulsus (Future)
		_weaponModels.Add (new WeaponDataModel (33, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Nullification (Future)
		_weaponModels.Add (new WeaponDataModel (34, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Dark Scar
		_weaponModels.Add (new WeaponDataModel (35, 1, 0, new int[] { 2, 1}, 0, new int[]{2, 1}, 0, new int[]{ 2, 1}, 0, new int[]{ 2, 1, 1, 1, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Tempest
		_weaponModels.Add (new WeaponDataModel (36, 1, 0, new int[] { 2, 1}, 0, new int[]{2, 1}, 0, new int[]{ 2, 1}, 0, new int[]{ 2, 1, 1, 1, 0, 0, 0}, 0, new int[]{ 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
		//Torrent (Future)
		_weaponModels.Add (new WeaponDataModel (37, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Vengeance (Future)
		_weaponModels.Add (new WeaponDataModel (38, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));
		//Stormbringer (Future)
		_weaponModels.Add (new WeaponDataModel (39, 0, 0, new int[] { 0}, 0, new int[]{0}, 0, new int[]{ 0}, 0, new int[]{ 0}, 0, new int[]{0}));

		//check for duplicate IDs, and check to see if there is a jump in the sequence of ids
		
		int _id = 0;
		List <int> idChecker = new List<int>();
		for (int i = 0; i < _weaponModels.Count; i++) {
			_id = _weaponModels[i].id;
			if(idChecker.Contains(_id))
			{
				Debug.LogError("WARNING! The list "+_weaponModels[i].GetType()+" already contains ID: "+_id);
			}
			else{
				idChecker.Add(_id);
			}
			if(i > 0)
			{
				// Logs any id that does not follow the previous id by one. After a non-duplicate
				// id it is added a second time, which the Contains check tolerates.
				if(_id != _weaponModels[i-1].id+1)
				{
					Debug.LogError("WARNING! wrong id "+_id);
					continue;
				}
			}


			idChecker.Add(_id);
		}

		return _weaponModels;
	}

	// Create new character lists. Only used when there is no data in the cloud, and the PlayerPrefs dont exist
	private List <CharacterDataModel> CreateEmptyCharacterList()
	{
		List <CharacterDataModel> _models = new List <CharacterDataModel> ();
		// Each mtd array here has 19 entries. DecompressArray drops saved indexes at or beyond
		// that length.
		_models.Add (new CharacterDataModel (0, 2, 0, new int[] { 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, }));
		_models.Add (new CharacterDataModel (1, 0, 0, new int[] { 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, }));

		//check for duplicate IDs
		
		int _id = 0;
		List <int> idChecker = new List<int>();
		for (int i = 0; i < _models.Count; i++) {
			_id = _models[i].id;

			if(idChecker.Contains(_id))
			{
				Debug.LogError("WARNING! The list "+_models[i].GetType()+" already contains ID: "+_id);
			}
			else{
				idChecker.Add(_id);
			}
			
		}
		
		return _models;
	}

	// Create new drone lists. Only used when there is no data in the cloud, and the PlayerPrefs dont exist
	private List <DroneDataModel> CreateEmptyDronesList()
	{
		List <DroneDataModel> _models = new List <DroneDataModel> ();
		_models.Add (new DroneDataModel (0, 2, 0, new int[] { 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, }));
		_models.Add (new DroneDataModel (1, 0, 0, new int[] { 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, }));
		_models.Add (new DroneDataModel (2, 0, 0, new int[] { 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, }));

		//check for duplicate IDs
		
		int _id = 0;
		List <int> idChecker = new List<int>();
		for (int i = 0; i < _models.Count; i++) {
			_id = _models[i].id;

			if(idChecker.Contains(_id))
			{
				Debug.LogError("WARNING! The list "+_models[i].GetType()+" already contains ID: "+_id);
			}
			else{
				idChecker.Add(_id);
			}
			
		}
		
		return _models;
	}

	// Create new vehicle lists. Only used when there is no data in the cloud, and the PlayerPrefs dont exist
	private List <VehicleDataModel> CreateEmptyVehiclesList()
	{
		List <VehicleDataModel> _models = new List <VehicleDataModel> ();
		_models.Add (new VehicleDataModel (0, 2, 0, new int[] { 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, }));
		_models.Add (new VehicleDataModel (1, 0, 0, new int[] { 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, }));
		

		//check for duplicate IDs
		
		int _id = 0;
		List <int> idChecker = new List<int>();
		for (int i = 0; i < _models.Count; i++) {
			_id = _models[i].id;

			if(idChecker.Contains(_id))
			{
				Debug.LogError("WARNING! The list "+_models[i].GetType()+" already contains ID: "+_id);
			}
			else{
				idChecker.Add(_id);
			}
			
		}
		
		return _models;
	}

	// Create new abilities lists. Only used when there is no data in the cloud, and the PlayerPrefs dont exist
	private List <AbilityDataModel> CreateEmptyAbilitiesList()
	{
		List <AbilityDataModel> _models = new List <AbilityDataModel> ();
		_models.Add (new AbilityDataModel (0, 2));
		//Second Chance
		_models.Add (new AbilityDataModel (1, 0));
		_models.Add (new AbilityDataModel (2, 0));
		_models.Add (new AbilityDataModel (3, 0));
		
		//check for duplicate IDs
		
		int _id = 0;
		List <int> idChecker = new List<int>();
		for (int i = 0; i < _models.Count; i++) {
			_id = _models[i].id;

			if(idChecker.Contains(_id))
			{
				Debug.LogError("WARNING! The list "+_models[i].GetType()+" already contains ID: "+_id);
			}
			else{
				idChecker.Add(_id);
			}
			
		}
		
		return _models;
	}


	// Create new grenade lists. Only used when there is no data in the cloud, and the PlayerPrefs dont exist
	private List <GrenadeDataModel> CreateEmptyGrenadeList()
	{
		List <GrenadeDataModel> _models = new List <GrenadeDataModel> ();
		_models.Add (new GrenadeDataModel (0, 2));
		//Frag
		_models.Add (new GrenadeDataModel (1, 1));
		_models.Add (new GrenadeDataModel (2, 1));
		
		//check for duplicate IDs
		
		int _id = 0;
		List <int> idChecker = new List<int>();
		for (int i = 0; i < _models.Count; i++) {
			_id = _models[i].id;

			if(idChecker.Contains(_id))
			{
				Debug.LogError("WARNING! The list "+_models[i].GetType()+" already contains ID: "+_id);
			}
			else{
				idChecker.Add(_id);
			}
			
		}
		
		return _models;
	}

	//reads cloud data and makes it into an array, with respective values as entries. 
	private void ReadCloudData(string _clodData)
	{
		// Cloud data is split on '|'. Section 0 is never read, and sections 1 to 6 are weapons,
		// drones, characters, vehicles, abilities and grenades in that order. This order differs
		// from the PlayerPrefs key order.
		char splitter = '|';
		string[] array = _clodData.Split (splitter);
		int arrayLength = array.Length;
		// All sections are reset first, so a shorter string leaves the missing types null rather
		// than keeping values from a previous read.
		wpCloudData = null;
		drCloudData = null;
		chCloudData = null;
		vhCloudData = null;
		abCloudData = null;
		grCloudData = null;

		if (arrayLength > 1) {
			wpCloudData = array[1];
		}

		if (arrayLength > 2) {
			drCloudData = array[2];
		}

		if (arrayLength > 3) {
			chCloudData = array[3];
		}

		if (arrayLength > 4) {
			vhCloudData = array[4];
		}
		if (arrayLength > 5) {
			abCloudData = array[5];
		}
		if (arrayLength > 6) {
			grCloudData = array[6];
		}
	}


	// Singleton pattern, other scripts can call this in Awake via ItemUnlocksData.instance.<function name>
	public static ItemUnlocksData instance {
		get {
			if (_instance == null) {
				_instance = (ItemUnlocksData) FindObjectOfType(typeof(ItemUnlocksData));
				if(_instance == null) {
					GameObject newWaypointContainer = Instantiate(Resources.Load<GameObject>("ItemsUnlocksContainer"));
					_instance = newWaypointContainer.GetComponent<ItemUnlocksData> ();
					//will load saved data if none is passed with cloud parameter false

					//to check in case there is no data in cloud, but there is data saved locally
					_instance.InstanceLoadData (false, null);

					//set name and save
					newWaypointContainer.name = "(singleton) " + typeof(ItemUnlocksData).ToString();
					DontDestroyOnLoad(newWaypointContainer);
				 }
			}
			return _instance;
		}
	}
	
	void OnDisable() 
	{
	}

}
