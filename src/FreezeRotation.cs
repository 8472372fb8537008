/*
 * Each LateUpdate copies the WeaponPlatform's rotation onto this object with the quaternion's x
 * and z components zeroed, keeping only its y and w parts. The search covers the whole hierarchy
 * under the root, inactive children included.
 */
using UnityEngine;

public class FreezeRotation : MonoBehaviour {
    Quaternion rotation;
    Transform weaponPlatform;

	void OnEnable () {
        foreach (Transform child in transform.root.GetComponentsInChildren<Transform>(true))
        {
            if (child.name == "WeaponPlatform")
            {
                weaponPlatform = child;
                break;
            }
        }

        rotation = weaponPlatform.rotation;
	}

    void LateUpdate()
    {
        rotation = weaponPlatform.rotation;
        rotation.x = 0;
        rotation.z = 0;
        transform.rotation = rotation;
    }

}
