/*
 * Measures how far the object moved over short sampling windows and turns that into a horizontal
 * speed. The speed drives the animator, the track control and the player crosshair. A locally
 * controlled object tilts its body from ground raycasts, turns the battle platform toward its
 * motion and writes those rotations into the NetworkAgent; a remote copy reads them back and
 * applies them. Awake runs FindElements, which starts findNetworkAgent, and that starts the
 * per-frame CheckMetrics loop. OnDisable stops all coroutines, and nothing in this class starts
 * them again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Debug = UnityEngine.Debug;

public class MovingMetricsHelper : MonoBehaviour
{

    public bool stationaryObject;
    public bool calculateReliefBending;
    public bool calculateReliefSpeedFactor;
    public bool calculateWpRotSpeed;
    public bool animMultipleStates;
    public bool calculateWpRotAngle;

    public float animatorSpeedCoeff = 1.0f;
    public float battlePlatforRotationSpeed = 5.0f;
    /// <summary>
    /// Shortest time between two speed samples. The speed is divided by the time actually gathered,
    /// so moving 0.6 units over a 0.12 s window gives 5 units per second.
    /// </summary>
    private float movingTimeCheckCooldown = 0.1f;
    /// <summary>
    /// Time between ground raycasts when relief bending is on.
    /// </summary>
    private float reliefCheckCooldown = 0.25f;

    /// <summary>
    /// Written only when calculateReliefSpeedFactor is set, and always clamped to the range -0.3 to
    /// 0.
    /// </summary>
    public float gravitySpeedFactor;
    /// <summary>
    /// Bitmask of layers 0, 8 and 9 used by the ground raycast.
    /// </summary>
    private int checkLayers = 1 << 0 | 1 << 8 | 1 << 9;

    public Animator animator;
    private bool localControl;

    NetworkAgent networkAgent;
    Vector3 movingVector;
    Vector3 movingVectorHorizontal;
    Vector3 newLookDir;
    Vector3 posOneFrameAgo;
    Vector3 movementVectorCompensation;
    Vector3 hitNormal;
    Vector3 reliefNormal;


    Transform bodyTransform;
    Transform weaponPlatformHorizontal;
    Transform battlePlatform;
    Transform myTransform;

    int sign;

    int speedId;
    int attackId;

    float linearMovingSpeed;
    float cross;
    float rotationAngleNL;
    float rotLocalFrameAgo;
    float rotLocal;
    float rotationSpeed;
    float movingTimeCheckTime;
    float reliefCheckTime;
    float timeSpan;


    Vector3 lookDirV3;
    Quaternion battlePlatformRotation;

    DynamicCrosshair dynamicCrosshair;
    NetworkTransformAgent networkTransformAgent;

    RaycastHit rcHit;
    TankTrackControl tankTrackKontrol;
    NavMeshHit closestHit;

    void Awake()
    {
        FindElements();
    }    

    /// <summary>
    /// Holds the displacement over the last sampling window, not a per-second velocity. For a local
    /// stationary object with relief bending it is replaced by the object's forward vector.
    /// </summary>
    public Vector3 MovingVector
    {
        get { return movingVector; }
    }

    /// <summary>
    /// networkAgent is assigned only two frames after Awake, so call this only once the agent has
    /// been found.
    /// </summary>
    public void CheckLocalControl()
    {
        localControl = networkAgent.LocalControl;
    }

    public void PlayAttackAnimation()
    {
        // attackId is hashed in FindElements only when an animator was found at that time.
        animator.SetTrigger(attackId);
    }

    IEnumerator CheckMetrics()
    {
        // Waits one frame so the first position sample is taken after the object's setup frame.
        yield return null;

        posOneFrameAgo = myTransform.position;

        while (true)
        {

            // Each frame's delta time is used both for the sampling timers and as the smoothing
            // factor in the Lerp calls below.
            timeSpan = Time.deltaTime;

            movingTimeCheckTime += timeSpan;

           
            

            // Remote branch: the rotations come from the values the owning side wrote into the
            // agent.
            if (!localControl)
            {
                if (bodyTransform != null)
                {
                    // With a body, the platform follows a synced local yaw angle; without one, it
                    // follows a full world rotation, matching the two values the local branch
                    // saves.
                    bodyTransform.rotation = networkAgent.BodyRotation;
                    if (battlePlatform != null)
                    {
                        // The Lerp factor is delta time times 5, so at 60 fps each frame closes
                        // about 8% of the remaining gap.
                        battlePlatform.localRotation = Quaternion.Lerp(battlePlatform.localRotation, Quaternion.Euler(0.0f, networkAgent.BattlePlatformRotationAngle, 0.0f), timeSpan * battlePlatforRotationSpeed);
                    }
                }        
                else if(battlePlatform != null)
                    {
                         battlePlatform.rotation = Quaternion.Lerp(battlePlatform.rotation, networkAgent.BattlePlatformRotation, timeSpan * battlePlatforRotationSpeed);
                    }



                // Between samples the speed comes from the network transform agent; on sample
                // frames it is replaced by the measured value below.
                linearMovingSpeed = networkTransformAgent.LinearMovingSpeed;                


                if (movingTimeCheckTime > movingTimeCheckCooldown)
                {                    
                    movingVector = myTransform.position - posOneFrameAgo;                 
                    posOneFrameAgo = myTransform.position;
                    movingVectorHorizontal = new Vector3(movingVector.x, 0.0f, movingVector.z);
                    linearMovingSpeed = (movingVectorHorizontal.magnitude) / movingTimeCheckTime;
                    // Speeds under 0.05 snap to zero. Unlike the local branch, this branch keeps
                    // the small movingVector.
                    if (linearMovingSpeed < 0.05f)
                    {
                        linearMovingSpeed = 0.0f;
                    }
                    movingTimeCheckTime = 0.0f;
                }

            }

              
                    

            else// local control
            {               

                if (movingTimeCheckTime > movingTimeCheckCooldown)
                {
                    movingVector = myTransform.position - posOneFrameAgo;
                    posOneFrameAgo = myTransform.position;
                    movingVectorHorizontal = new Vector3(movingVector.x, 0.0f, movingVector.z);
                    linearMovingSpeed = (movingVectorHorizontal.magnitude) / movingTimeCheckTime;

                    if ((networkAgent.IsPlayer) && (localControl))
                    {
                        // The crosshair size is 1 + speed/3, rounded to one decimal, and uses the
                        // speed before the zero snap. At speed 2 it becomes 1.7.
                        dynamicCrosshair.ChangeSizeConstant(Mathf.Round((1.0f + linearMovingSpeed / 3.0f) * 10.0f) / 10.0f);
                        
                    }

                    if (linearMovingSpeed < 0.05f)
                    {
                        linearMovingSpeed = 0.0f;
                        movingVector = Vector3.zero;
                    }

                    movingTimeCheckTime = 0.0f;
                }

                if (calculateReliefBending)
                {
                    if (reliefCheckTime > reliefCheckCooldown)
                    {

                        // Casts 5 units down along the object's own up axis. On a miss, hitNormal
                        // keeps its last value, which starts as the zero vector.
                        if (Physics.Raycast(myTransform.position, -myTransform.up, out rcHit, 5.0f, checkLayers))
                        {
                            hitNormal = rcHit.normal;
                            
                        }
                        
                        reliefCheckTime = 0.0f;

                    }

                    // reliefNormal starts at zero and eases toward the last hit normal at ten
                    // times delta time per frame.
                    reliefNormal = Vector3.Lerp(reliefNormal, hitNormal, timeSpan * 10.0f);

                    if (calculateReliefSpeedFactor)
                    {
                        // On a slope rising ahead, the normal leans backward, so the dot product
                        // is negative. For a surface y = 0.5z it is about -0.45, which the clamp
                        // turns into -0.3.
                        gravitySpeedFactor = Vector3.Dot(reliefNormal, weaponPlatformHorizontal.forward);
                        gravitySpeedFactor = Mathf.Clamp(gravitySpeedFactor, -0.3f, 0.0f);
                    }

                    // The timer grows after the check, so the first raycast waits until more than
                    // 0.25 s has gathered.
                    reliefCheckTime += timeSpan;
                    
                }


                if (bodyTransform != null)
                {
                    // Aligns the body's up axis with the smoothed normal and publishes the
                    // resulting rotation for remote copies to apply.
                    bodyTransform.up = reliefNormal;
                    networkAgent.BodyRotation = bodyTransform.rotation;

                }

                if (battlePlatform != null)
                {

                    if (calculateReliefBending)
                    {
                        if (stationaryObject)
                        {
                            // A stationary object faces its own forward, with the relief normal as
                            // up.
                            movingVector = this.transform.forward;
                            battlePlatform.rotation = Quaternion.Lerp(battlePlatform.rotation, Quaternion.LookRotation(movingVector, reliefNormal), timeSpan * battlePlatforRotationSpeed);

                        }
                        else if (movingVector!=Vector3.zero)
                        {
                            // Skipping a zero movingVector keeps the platform's last heading once
                            // the object stops.
                            battlePlatform.rotation = Quaternion.Lerp(battlePlatform.rotation, Quaternion.LookRotation(movingVector, reliefNormal), timeSpan * battlePlatforRotationSpeed);
                        }
                    }
                    else
                    {
                        if (movingVector != Vector3.zero)
                        {
                            // Without bending, the platform turns only about the object's own up
                            // axis, toward the horizontal motion.
                            battlePlatform.rotation = Quaternion.Lerp(battlePlatform.rotation, Quaternion.LookRotation(movingVectorHorizontal, myTransform.up), timeSpan * battlePlatforRotationSpeed);
                        }

                    }

                    // saving battle platform rotation
                    if (bodyTransform == null)
                    {
                        // Saves either the world rotation or the local yaw, matching the choice
                        // the remote branch makes by body presence.
                        networkAgent.BattlePlatformRotation = battlePlatform.rotation;
                    }
                    else
                    {
                        
                        networkAgent.BattlePlatformRotationAngle = battlePlatform.localEulerAngles.y;
                    }

                }


            }





            // Builds a signed angle between the motion and the weapon platform's horizontal
            // facing.
            if (calculateWpRotAngle)
            {
                //----------calculating horizontal component

                newLookDir = new Vector3(weaponPlatformHorizontal.forward.x, 0.0f, weaponPlatformHorizontal.forward.z);



                // movingVector is not normalised, so the 0.01 dead zone depends on the distance
                // moved. Moving 0.5 along z while facing x gives a cross y of 0.5, which yields
                // sign -1 and an angle of -90.
                cross = Vector3.Cross(movingVector, newLookDir).y;

                if (Mathf.Abs(cross) > 0.01f)
                {
                    sign = (cross < 0f) ? 1 : -1;
                }
                else
                {
                    sign = 1;
                }

                rotationAngleNL = Vector3.Angle(movingVector, newLookDir) * sign;


                // Turns the angle into a unit direction around the forward axis and smooths it at
                // 15 times delta time. Normalising before sending restores the length that the
                // Lerp shortens.
                lookDirV3 = Vector3.Lerp(lookDirV3, Quaternion.Euler(new Vector3(0.0f, rotationAngleNL, 0.0f)) * Vector3.forward, timeSpan * 15.0f);

                networkAgent.DirectionV3 = lookDirV3.normalized;

               
            }

            if (calculateWpRotSpeed)
            {
                rotLocalFrameAgo = rotLocal;
                rotLocal = weaponPlatformHorizontal.eulerAngles.y;
                // Uses the absolute change in world yaw divided by 15 times delta time. A 3 degree
                // turn in 1/60 s gives 12.
                rotationSpeed = Mathf.Abs(rotLocal - rotLocalFrameAgo) / (timeSpan * 15.0f);
                networkAgent.WpRotSpeed = rotationSpeed;
            }




            if (animator != null)
            {
                // Either drives a "Speed" parameter for multi-state controllers or scales playback
                // speed directly, so a speed of 0 freezes a single-state animation.
                if ((animMultipleStates))
                {
                    animator.SetFloat(speedId, linearMovingSpeed * animatorSpeedCoeff);
                }
                else
                {
                    animator.speed = linearMovingSpeed * animatorSpeedCoeff;
                }
            }


            if (tankTrackKontrol != null)
            {
                tankTrackKontrol.Speed = linearMovingSpeed;
            }


            yield return null;
        }


    }

    void FindElements()
    {
        // Collects references once; bodyTransform may stay null, and that choice decides which
        // platform rotation is synced.
        dynamicCrosshair = ObjectFinder.GetDynamiccCrosshair();

        ComponentFinder cFinder = GetComponent<ComponentFinder>();

        weaponPlatformHorizontal = cFinder.WeaponPlatformHorizontal();
        battlePlatform = cFinder.BattlePlatform();
        bodyTransform = cFinder.body;

        networkTransformAgent = GetComponent<NetworkTransformAgent>();
        myTransform = transform;
        // The animator is looked up in order: inspector value, then ComponentFinder's body
        // animator, then this object's own Animator.
        if (animator == null)
        {
            animator = cFinder.BodyAnimator;
        }
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        tankTrackKontrol = GetComponent<TankTrackControl>();

        // Demo mode turns off rotation speed reporting even if it was set in the inspector.
        if (ObjectFinder.GetDemoMode())
        {
            calculateWpRotSpeed = false;
        }

        if (cFinder.playerAnimationControl != null)
        {
            // A humanoid animation control forces the weapon angle calculation on.
            if (cFinder.playerAnimationControl.GetComponent<HumanoidAnimationControl>() != null)
            {
                calculateWpRotAngle = true;
            }
        }

        if (animator != null)
        {
            speedId = Animator.StringToHash("Speed");
            attackId = Animator.StringToHash("Attack");

            // Starts the animator at rest, matching the zero speed before the first sample.
            if (animMultipleStates)
            {
                animator.SetFloat(speedId, 0.0f);
            }
            else
            {
                animator.speed = 0.0f;
            }
        }

        // Only the object's world yaw is kept, so the platform starts level with the object's
        // heading.
        Vector3 rotBattlePlatform = myTransform.rotation.eulerAngles;
        rotBattlePlatform = new Vector3(0.0f, rotBattlePlatform.y, 0.0f);



        if (battlePlatform != null)
        {
            battlePlatform.localRotation = Quaternion.Euler(rotBattlePlatform);
        }

        StartCoroutine(findNetworkAgent());

        // The speed factor needs reliefNormal, so it forces bending on. This runs before
        // CheckMetrics can start, since findNetworkAgent waits two frames.
        if (calculateReliefSpeedFactor)
        {
            calculateReliefBending = true;
        }

    }

    /// <summary>
    /// Waits two frames before reading NetworkAgent, so its LocalControl value is read after its
    /// own setup has had a chance to run. Only then, and only with an agent, does CheckMetrics
    /// start, so CheckMetrics may assume networkAgent was found.
    /// </summary>
    IEnumerator findNetworkAgent()
    {
        yield return null;
        yield return null;

        networkAgent = transform.GetComponent<NetworkAgent>();
        if (networkAgent != null)
        {
            localControl = networkAgent.LocalControl;
        }
        else
        {
            localControl = false;
            // Both sides of CheckMetrics go through the agent, so without one no metrics run.
            yield break;
        }

        StartCoroutine(CheckMetrics());
    }

    void OnDisable()
    {
        // Stops both findNetworkAgent and CheckMetrics.
        StopAllCoroutines();
    }

}
