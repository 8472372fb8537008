/*
 * Base animation controller for a networked character. On Awake it finds its NetworkAgent and gun
 * socket. It enables the Animator only while the model is visible and reparents the gun socket
 * according to that visibility. Demo mode always counts as visible. Weapon pose, recoil and action
 * methods are empty virtual hooks that subclasses such as VehicleAnimationControl override.
 */
using UnityEngine;

public class PlayerAnimationControl : MonoBehaviour {
    #region public variables
    [SerializeField]
    protected bool isVisible;
    [SerializeField]
    protected bool sprint;
    public float speedCoeff = 0.3f;
    public bool readyToFire = true;
    public Animator animator;
    public Transform lookAtObj;
    [SerializeField]
    protected bool menuMode;
    #endregion
    #region local variables
    protected NetworkAgent networkAgent;
    protected NetworkTransformAgent networkTransformAgent;
    protected Animator recoilAnimator;
    protected Transform gunSocket;
    protected Transform gunSocketBaseIk, gunSocketBaseNoIk;
    #endregion
    #region Unity functions
    void Awake() {
        FindComponents();
    }
    #endregion

    #region local functions
    /// <summary>
    /// Needs a NetworkAgent in a parent with a ComponentFinder on the same object, or this throws
    /// in Awake. The socket's original parent is stored so SetVisible can return the gun there.
    /// </summary>
    protected virtual void FindComponents() {
        networkAgent = GetComponentInParent<NetworkAgent>();
        gunSocket = networkAgent.GetComponent<ComponentFinder>().GunSocket();
        if (gunSocket != null) gunSocketBaseIk = gunSocket.parent;
        menuMode = ObjectFinder.GetDemoMode();
    }
    #endregion
    #region public functions

    /// <summary>
    /// Only stores the flag; atOnce has no effect in this base version.
    /// </summary>
    public virtual void SetSprint(bool _sprint, bool atOnce = true) {
        sprint = _sprint;     
    }
    public virtual void SetVisible(bool visible) {
        if (menuMode)
            visible = true;
        isVisible = visible;
        // The Animator is fetched lazily if the inspector field is empty; it throws if this object
        // has no Animator.
        if (animator == null) animator = GetComponent<Animator>();
        animator.enabled = isVisible;
        // weapon, where the character has a gun socket
        if (gunSocket == null)
            return;
        if (visible) {
            gunSocket.SetParent(gunSocketBaseIk);
        }
        else {
            // When hidden with no look-at object, the socket keeps its current parent and pose.
            if (lookAtObj == null)
                return;
            gunSocketBaseNoIk = lookAtObj.parent;
            gunSocket.SetParent(gunSocketBaseNoIk);
        }
        // Reset after reparenting so the gun sits exactly at its new parent's origin.
        gunSocket.localRotation = Quaternion.identity;
        gunSocket.localPosition = Vector3.zero;
    }
    public Transform LookObj {
        get {
            return lookAtObj;
        }
    }
    public virtual void SetWeaponPose(Shooter.WeaponType weaponType, Transform leftHandPos, Vector3 rightHandOffset) {

    }
    public virtual void PlayRecoilAnimation(bool play) {
    }
    public virtual void MakeAction(ActionsController.ActionType _actionType, float _actionTime) {
    }
    public virtual void CanselActions() {
    }
    #endregion
}
