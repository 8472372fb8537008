/*
 * Serializable record of one item's stats, filled in the inspector inside ItemsStatsContainer's
 * tables; it extends ItemData's fields with a level requirement and an icon sprite.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ItemStatsModel
{
    public string name;
    public int id;
    public float damage;
    public float fireRate;
    public Vector2 recoil = new Vector2();
    public float heat = 0;
    public float distance = 25;
    public float weight = 0;
    public float armor = 0;
    public float speed = 0;
    public int price;
    public int levelRequirement;
    public string product;
    public Sprite image;
    public Sprite icon;
    public string description;
    public GameObject prefab;
    public ModStatsModel[] customMaterials;
}
