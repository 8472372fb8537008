/*
 * Plain data structs for six item categories (weapons, characters, drones, vehicles, abilities and
 * grenades), each paired with a container struct that wraps a List of them. Every model holds an
 * int id and an int unl. Weapons add five pairs of an int and an int array; characters, drones and
 * vehicles add one such pair; abilities and grenades have only the two ints. The constructors only
 * assign fields, so callers fill and read them directly.
 */
using System.Collections.Generic;

public struct WeaponListContainer
{
	public List<WeaponDataModel> dataList;

	/// <summary>
	/// Stores the given list reference rather than a copy, so later changes to the caller's list
	/// show through dataList, and a null argument leaves dataList null.
	/// </summary>
	public WeaponListContainer(List<WeaponDataModel> _dataList)
	{
		this.dataList = _dataList;
	}
}

/// <summary>
/// Copying this struct copies its ints, but the int arrays stay shared between copies, so writing
/// into bad or mtd through one copy changes the other.
/// </summary>
[System.Serializable]
public struct WeaponDataModel
{
	//id, unl, ba, bad, ls, lsd, ts, tsd, aa, aad, mt, mtd
	public int id;
	public int unl;
	public int ba;
	public int[] bad;
	public int ls;
	public int[] lsd;
	public int ts;
	public int[] tsd;
	public int aa;
	public int[] aad;
	public int mt;
	public int[] mtd;

	/// <summary>
	/// Arguments follow the field order: _barrelAttachment goes to ba, _lasSight to ls and
	/// _targSyst to ts, each followed by its array.
	/// </summary>
	public WeaponDataModel(int _id, int _unl, int _barrelAttachment, int[] _bad, int _lasSight, int[] _lsd, int _targSyst, int[] _tsd, int _aa, int[] _aad, int _mt, int[] _mtd)
	{
		id = _id;
		unl = _unl;
		ba = _barrelAttachment;
		bad = _bad;
		ls = _lasSight;
		lsd = _lsd;
		ts = _targSyst;
		tsd = _tsd;
		aa = _aa;
		aad = _aad;
		mt = _mt;
		mtd = _mtd;

	}
}

public struct CharacterListContainer
{
	public List<CharacterDataModel> dataList;

	public CharacterListContainer(List<CharacterDataModel> _dataList)
	{
		this.dataList = _dataList;
	}
}

[System.Serializable]
public struct CharacterDataModel
{
	//id, unl, mt, mtd 
	public int id;
	public int unl;
	public int mt;
	public int[] mtd;

	public CharacterDataModel(int _id, int _unl, int _mt, int[] _mtd)
	{
		id = _id;
		unl = _unl;
		mt = _mt;
		mtd = _mtd;
	}
}


public struct DroneListContainer
{
	public List<DroneDataModel> dataList;

	public DroneListContainer(List<DroneDataModel> _dataList)
	{
		this.dataList = _dataList;
	}
}

[System.Serializable]
public struct DroneDataModel
{
	//id, unl, mt, mtd 
	public int id;
	public int unl;
	public int mt;
	public int[] mtd;

	public DroneDataModel(int _id, int _unl, int _mt, int[] _mtd)
	{
		id = _id;
		unl = _unl;
		mt = _mt;
		mtd = _mtd;
	}
}


public struct VehicleListContainer
{
	public List<VehicleDataModel> dataList;

	public VehicleListContainer(List<VehicleDataModel> _dataList)
	{
		this.dataList = _dataList;
	}
}

[System.Serializable]
public struct VehicleDataModel
{
	//id, unl, mt, mtd
	public int id;
	public int unl;
	public int mt;
	public int[] mtd;

	public VehicleDataModel(int _id, int _unl, int _mt, int[] _mtd)
	{
		id = _id;
		unl = _unl;
		mt = _mt;
		mtd = _mtd;
	}
}

public struct AbilityListContainer
{
	public List<AbilityDataModel> dataList;

	public AbilityListContainer(List<AbilityDataModel> _dataList)
	{
		this.dataList = _dataList;
	}
}

[System.Serializable]
public struct AbilityDataModel
{
	//id, unl
	public int id;
	public int unl;

	public AbilityDataModel(int _id, int _unl)
	{
		id = _id;
		unl = _unl;
	}
}

public struct GrenadeListContainer
{
	public List<GrenadeDataModel> dataList;

	public GrenadeListContainer(List<GrenadeDataModel> _dataList)
	{
		this.dataList = _dataList;
	}
}

[System.Serializable]
public struct GrenadeDataModel
{
	//id, unl
	public int id;
	public int unl;

	public GrenadeDataModel(int _id, int _unl)
	{
		id = _id;
		unl = _unl;
	}
}
