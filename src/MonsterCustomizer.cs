/*
 * Selects a monster variant by id. Renderers in the first group get the material at that id, and
 * renderers in the second group get materials matched by their own index. The WeaponManager is
 * told the variant when first-group materials exist. SetDeadBody can later swap the first group to
 * a corpse material and rescale a chosen transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterCustomizer : MonoBehaviour
{
	private WeaponManager weaponManager;
    private int monsterTypeId;

	public int MonsterTypeId
	{
		get
		{
			return monsterTypeId;
		}
	}

    
	public List<Renderer> renderers1 = new List<Renderer>();
	public List<Material> customMaterials1 = new List<Material>();
	[Space(10f)]
	public List<Renderer> renderers2 = new List<Renderer>();
	public List<Material> customMaterials2 = new List<Material>();

	[Space(10f)]
	public Material deadBodyMaterial;
    public Transform deadBodyTransform;
    public float deadBodySize = 1f;

    private void Awake()
    { 
        
      weaponManager = GetComponent<WeaponManager>();

	}



    public void SetMonsterType(int _monsterTypeId)
    {
        // Id 0 is ignored, leaving the prefab's materials, weapons and monsterTypeId as they are.
        if (_monsterTypeId == 0)
        {
            return;
        }

        monsterTypeId = _monsterTypeId;

        SetBodyMaterial(_monsterTypeId);

        // The weapon variant is set only when the first material list is non-empty.
        if (customMaterials1.Count > 0)
			weaponManager.SetWeaponMonster(_monsterTypeId);
    }


	public void SetBodyMaterial(int _monsterTypeId)
    {
        int count = renderers1.Count;
        if (count > 0)
        {
            if(customMaterials1.Count == 0)
            {
                Debug.LogError("No custom materials 1 available for object " + transform.name);
            }
            for (int i = 0; i < count; i++)
            {
                // customMaterials1 is indexed by monster id, so id 3 needs at least four entries.
                renderers1[i].material = customMaterials1[_monsterTypeId];

            }
        }
        
        count = renderers2.Count;
        if (count > 0)
        {
            if (customMaterials2.Count == 0)
            {
                Debug.LogError("No custom materials 2 available for object " + transform.name);
            }
            for (int i = 0; i < count; i++)
            {
                // Here the index is the renderer's position, so renderer 0 gets
                // customMaterials2[0] whatever the id is.
                renderers2[i].material = customMaterials2[i];
            }
        }

	}


    /// <summary>
    /// A null material keeps the current look, and a scale of 0 or less leaves deadBodyTransform
    /// alone; only the first renderer group is recoloured.
    /// </summary>
    public void SetDeadBody(Material _mat, float _deadBodyScale = 1f)
	{
        
		if (_mat != null)
        {
            int count = renderers1.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    renderers1[i].material = _mat;

                }
            }
 
        }

		if (_deadBodyScale > 0)
        {
            deadBodyTransform.localScale = Vector3.one * _deadBodyScale;
        }
	}

	
}
