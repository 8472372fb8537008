/*
 * Keeps one flag telling whether a trigger collider has entered and not yet exited; callers can
 * also set it.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon;

public class CollisionChecker : MonoBehaviour
{
    [SerializeField]
    private bool isInContact;

    void Awake()
    {
    }

    public bool IsInContact
    {
        get
        {
            return isInContact;
        }
        set
        {
            isInContact = value;
        }
    }

    /// <summary>
    /// A single flag, not a count, so any exit clears it.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        isInContact = true;
    }

    void OnTriggerExit(Collider other)
    {
        isInContact = false;
    }
}
