/*
 * Rolls a random set of bonus prefabs for a drop: first an overall percentage chance, then
 * bonusDropCount weighted picks over the prefab list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BonusPrefab {
    public GameObject bp;
    public int dropChance;
}

public class BonusSpawner : MonoBehaviour
{
    public float overallDropChance;
    public int bonusDropCount;
    public List<BonusPrefab> bonusPrefabs = new List<BonusPrefab>();

    private int totalDropChance;
    private int dropPointer;
    private int dropCounter;
    
    private List<GameObject> bonusPack = new List<GameObject>();

    private void OnEnable()
    {
        // Lifts the spawner 1 unit on each enable.
        Vector3 newPos = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z);
        transform.position = newPos;
    }


    public List<GameObject> GetBonusPack() {
        // overallDropChance is a percentage; a roll above it means no drop, and null is returned
        // instead of a list.
        if (Random.Range(0f, 100f) > overallDropChance) {
            return null;
        }

        bonusPack.Clear();
        totalDropChance = 0;
        foreach (BonusPrefab bp in bonusPrefabs) {
            totalDropChance += bp.dropChance;
        }

        for (int j = 0; j < bonusDropCount; j++) {
            dropCounter = 0;
            // The pointer falls in 1..total, and the first prefab whose running sum reaches it
            // wins. With weights 50, 30 and 20 and pointer 65, the sums are 50 and then 80, so the
            // second prefab is picked. Zero-weight prefabs are never picked, and with a total of 0
            // nothing is added.
            dropPointer = Random.Range(0, totalDropChance) + 1;
            for (int i = 0; i < bonusPrefabs.Count; i++) {
                dropCounter += bonusPrefabs[i].dropChance;
                if (dropPointer <= dropCounter) {
                    bonusPack.Add(bonusPrefabs[i].bp);
                    break;
                }
            }
        }
        // The same list instance is returned each call, cleared first, so it holds this roll's
        // drops only.
        return bonusPack;
    }
}
