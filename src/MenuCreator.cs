/*
 * Instantiates the assigned menu prefab once when this object wakes.
 */
using UnityEngine;

public class MenuCreator : MonoBehaviour
{
    #region Variables
    public GameObject menuPrefab;
    #endregion
    #region Methods
    void Awake()
    {
        Instantiate(menuPrefab);
    }
    #endregion
}
