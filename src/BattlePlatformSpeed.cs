/*
 * Drives a moving unit's animation and move particles from its networked linear speed. LateUpdate
 * smooths the speed read from NetworkTransformAgent and, when aroundRelief is set, tilts the
 * battle platform toward the last ground normal. A coroutine started in OnEnable calls CheckSpeed
 * about every 0.25 s to write that speed into the animator, toggle the particles and raycast for a
 * new normal. OnDisable stops the coroutines, and the next OnEnable zeroes the animator speed and
 * hides the particles again.
 */
using UnityEngine;
using System.Collections;

public class BattlePlatformSpeed: MonoBehaviour {

    public float coefficient = 0.9f;
    public bool animMultipleStates;
    public bool aroundRelief;
    public int walkAnimType;
    public GameObject moveParticles;

	private int speedId;
    private Transform myTransform;
	private Transform battlePlatform;
    private NetworkTransformAgent networkTransformAgent;
    private RaycastHit rcHit;
    private int checkLayers = 525057;
    private Vector3 reliefNormal;
    private Animator animator;
    private bool ownerPlayer;
    private float linearSpeed;
    private float stwaitTime;
    private float checkSpeedCdTime;
    private float checkSpeedCurTime;

    void Awake () {
        // Seconds between CheckSpeed calls; DisableMoveParticles also uses it as its delay.
        checkSpeedCdTime = 0.25f;
        animator = GetComponent <Animator>();

        ComponentFinder cf = GetComponent <ComponentFinder>();

        if (cf != null)
        {
            battlePlatform = cf.BattlePlatform();
        }

        myTransform = transform;
        networkTransformAgent = myTransform.GetComponent<NetworkTransformAgent>();
    }

    void OnEnable()
    {
        if (animator != null)
        {
            speedId = Animator.StringToHash("Speed");
            if (walkAnimType != 0)
            {
                animator.SetInteger("WalkType", walkAnimType);
            }
            if (animMultipleStates)
            {
                animator.SetFloat(speedId, 0f);
            }
            else
            {
                // With a single state the animator stays frozen by playback speed until the first
                // check sets it.
                animator.speed = 0f;
            }
        }
        if (moveParticles != null)
        {
            moveParticles.gameObject.SetActive(false);
        }
        StartCoroutine(CheckSpeedCor());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    void LateUpdate()
    {
        if (aroundRelief)
        {
            // FromToRotation(up, normal) * rotation is the current rotation with its up axis
            // turned onto the normal; the lerp covers deltaTime*10 of the gap each frame, about
            // 17% at 60 fps.
            battlePlatform.rotation = Quaternion.Lerp(battlePlatform.rotation, Quaternion.FromToRotation(battlePlatform.up, reliefNormal) * battlePlatform.rotation, Time.deltaTime * 10f);
        }
        // With a factor of deltaTime*100, any frame longer than 0.01 s clamps the lerp to 1, so at
        // usual frame rates the value equals the network speed.
        linearSpeed = Mathf.Lerp(linearSpeed, networkTransformAgent.LinearMovingSpeed, Time.deltaTime * 100f);
    }

    IEnumerator CheckSpeedCor()
    {
        yield return null;

        while (true)
        {
            // DisableMoveParticles also resets and advances checkSpeedCurTime, so starting a
            // particle fade restarts this timer.
            if (checkSpeedCurTime > checkSpeedCdTime)
            {
                CheckSpeed();
                checkSpeedCurTime = 0;
            }
            checkSpeedCurTime += Time.deltaTime;

            yield return null;
        }
    }

    void CheckSpeed()
    {
        if (animator != null)
        {
            if (animMultipleStates)
            {
                // Floors the animation speed to 0.99, so with coefficient 0.9 the parameter never
                // drops below about 0.89 in multi-state mode; the particles below read the real one.
                float animSpeed = linearSpeed;
                if (animSpeed < 1.01f)
                {
                    animSpeed = 0.99f;
                }
                animator.SetFloat(speedId, (animSpeed * coefficient));
            }
            else
            {
                // Here speed scales playback directly: a speed of 2 with coefficient 0.9 plays at
                // 1.8x.
                animator.speed = (linearSpeed * coefficient);
            }
        }
        if (moveParticles != null)
        {
            if (linearSpeed > 0.15f)
            {
                if (!moveParticles.activeSelf)
                {
                    moveParticles.SetActive(true);
                }
            }
            else
            {
                if (moveParticles.activeSelf)
                {
                    StartCoroutine(DisableMoveParticles());
                }
            }
        }
        if (aroundRelief)
        {
            // Casts 5 units straight down; on a miss the previous normal is kept.
            if (Physics.Raycast(myTransform.position, Vector3.down, out rcHit, 5f, checkLayers))
            {
                reliefNormal = rcHit.normal;
            }
        }
    }

    /// <summary>
    /// Hides the particles after one check interval without looking at the speed again; a later
    /// CheckSpeed turns them back on if speed is above 0.15.
    /// </summary>
    IEnumerator DisableMoveParticles()
    {
        checkSpeedCurTime = 0;

        while (checkSpeedCurTime < checkSpeedCdTime)
        {
            checkSpeedCurTime += Time.deltaTime;
            yield return null;
        }
        moveParticles.gameObject.SetActive(false);
    }
}
