/*
 * Serves as a lookup point for a character's parts: most references are assigned in the inspector
 * and handed out through accessor methods. Every accessor except the LookControlHorizontal and
 * BodyAnimator properties first runs FindComponents, once per instance. That search refills only
 * the abilities manager and the animation control, by looking on this object and its children. All
 * other Transforms and components are returned exactly as assigned, so a missing inspector link
 * comes back as null. VisibilityChecker reaches the animation control through this class.
 */
using UnityEngine;

public class ComponentFinder : MonoBehaviour
{
    /// <summary>
    /// Guards the one-time search; once it is true the accessors never rerun FindComponents, so
    /// components added later are not picked up.
    /// </summary>
    private bool searchCompleted = false;

    public Transform body;
    public Transform bonusField;
    public Transform healthField;
    public Transform weaponPlatformHorizontal;
    public Transform weaponPlatformVertical;
    public Transform battlePlatform;
    public Transform collisionChecker;
    public Transform eyePoint;
    public Transform forceField;
    public Transform vehicleExit;
    public Transform healthBarPos;
    public Transform gunSocket;
    public Transform controlLookAt;
    public Transform factLookAt;
    public Transform lookControlHorizontal;

    /// <summary>
    /// Returns the field directly without triggering the search, unlike most accessors.
    /// </summary>
    public Transform LookControlHorizontal
    {
        get
        {
            return lookControlHorizontal;
        }
    }

    public CameraPositionController cameraPositionController;
    public DroneFormationHelper droneFormationHelper;
    public PlayerAnimationControl playerAnimationControl;
    public AbilitiesManager abilitiesManager;
    public Animator bodyAnimator;

    public Transform ForceField()
    {
        if (!searchCompleted) { FindComponents(); }
        return forceField;
    }

    public Transform FactLookAt()
    {
        if (!searchCompleted) { FindComponents(); }
        return factLookAt;
    }

    public Transform ControlLookAt()
    {
        if (!searchCompleted) { FindComponents(); }
        return controlLookAt;
    }

    public CameraPositionController CameraPositionController()
    {
        if (!searchCompleted) { FindComponents(); }
        return cameraPositionController;
    }

    /// <summary>
    /// Gives the controller's own Transform, or null when no controller is assigned or it was
    /// destroyed, because Unity's overloaded null check treats destroyed objects as null.
    /// </summary>
    public Transform CameraPosition()
    {
        if (!searchCompleted) { FindComponents(); }

        if (cameraPositionController != null)
        {
            return cameraPositionController.transform;
        }
        return null;
    }

    public Transform BonusField()
    {
        if (!searchCompleted) { FindComponents(); }
        return bonusField;
    }

    public Transform HealthField()
    {
        if (!searchCompleted) { FindComponents(); }
        return healthField;
    }

    public Transform WeaponPlatformHorizontal()
    {
        if (!searchCompleted) { FindComponents(); }
        return weaponPlatformHorizontal;
    }

    public Transform WeaponPlatformVertical()
    {
        if (!searchCompleted) { FindComponents(); }
        return weaponPlatformVertical;
    }

    public Transform HealthBarPosition()
    {
        if (!searchCompleted) { FindComponents(); }
        return healthBarPos;
    }

    public Transform BattlePlatform()
    {
        if (!searchCompleted) { FindComponents(); }
        return battlePlatform;
    }

    public Transform CollisionChecker()
    {
        if (!searchCompleted) { FindComponents(); }
        return collisionChecker;
    }

    public Transform EyePoint()
    {
        if (!searchCompleted) { FindComponents(); }
        return eyePoint;
    }

    public Transform GunSocket()
    {
        if (!searchCompleted) { FindComponents(); }
        return gunSocket;
    }

    public DroneFormationHelper DroneFormationHelper()
    {
        if (!searchCompleted) { FindComponents(); }
        return droneFormationHelper;
    }

    public PlayerAnimationControl _PlayerAnimationControl()
    {
        if (!searchCompleted) { FindComponents(); }
        return playerAnimationControl;
    }

    /// <summary>
    /// A property that still runs the search, so the first read replaces any inspector value with
    /// whatever GetComponent finds.
    /// </summary>
    public AbilitiesManager AbilitiesManager
    {
        get
        {
            if (!searchCompleted) { FindComponents(); }
            return abilitiesManager;
        }
    }

    /// <summary>
    /// Never runs the search, so bodyAnimator is only ever the inspector-assigned value.
    /// </summary>
    public Animator BodyAnimator
    {
        get
        {
            return bodyAnimator;
        }
    }

    /// <summary>
    /// Overwrites both fields even if they were set in the inspector, and stores null when nothing
    /// is found; GetComponentInChildren also checks this object itself.
    /// </summary>
    private void FindComponents()
    {
        abilitiesManager = GetComponent<AbilitiesManager>();
        playerAnimationControl = GetComponentInChildren<PlayerAnimationControl>();
        searchCompleted = true;
    }
}
