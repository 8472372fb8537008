/*
 * A serializable record of one modification. ItemsStatsContainer adds up its eight bonus fields
 * across the selected mods, while the price proportion, level requirement, material and sprite
 * stay per entry.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ModStatsModel
{
    public string name;
    public int id;
    public float damageBonus = 0;
    public float fireRateBonus = 0;
    public float recoilBonus = 0;
    public float distanceBonus = 0;
    public float overheatBonus = 0;
    public float weightBonus = 0;
    public float armorBonus = 0;
    public float speedBonus = 0;
    public float priceProportion;
    public int levelRequirement;
    public string product;
    public Material material;
    public Sprite sprite;
    public string description;
}
