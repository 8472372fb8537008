/*
 * Unity asset that stores one item's name, id, combat and movement stats, price, sprite,
 * description, prefab and its own list of material modifications.
 */
using UnityEngine;

public class ItemData : ScriptableObject
{
	public string itemName;
	public int id;
	
	public float damage = 0; 
	public float fireRate = 0;  
	public Vector2 recoil = new Vector2();      
	public float heat = 0;
	public float distance = 25;
	public float weight = 0;
	public float armor = 0;
	public float speed = 0;
	public int price;
	public string product;
	
	public bool test = true;

    public Sprite image;
    public string description;
	
	public GameObject prefab;

    public ModStatsModel[] customMaterials;
}
