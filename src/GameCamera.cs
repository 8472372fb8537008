/*
 * Drives the scene camera through a lazily found static instance, and the static methods forward
 * to matching instance methods. Each LateUpdate picks one mode in priority order. While the death
 * effect runs it does nothing; otherwise it follows a target rigidly plus the shake offset, or
 * else eases toward a fixed position, or else turns toward a look-at point. Shake requests arrive
 * through static hit, explosion and bullet events, subscribed while enabled, and become short
 * bursts of random offsets. SetFollowTarget ends a running death effect and hands control back to
 * following.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameCamera : MonoBehaviour {

    /// <summary>
    /// Filled by the instance getter on first use; Awake does not assign it.
    /// </summary>
    private static GameCamera _instance;

    protected float multiplier;
    protected float maxShakeForce = 100f;
    protected float startY;
    protected Transform followTarget;
    protected Transform lookAtTarget;
    protected Transform positionTarget;
    protected Transform targetTemp;
    protected Transform startPosTransform;
    protected float elapsedTime;
    protected bool findPlayerCorRunning;
    protected Vector3 newPos;
    protected Vector3 offsetShake;
    protected Vector3 camPoint;
    protected float shakeTime = 0.12f;
    protected bool isShaking;
    protected bool deathEffectCorRunning;
    protected float  shakeForce;
    protected float maxShakeDistance = 25f;
    protected int shakeCount;
    protected int myOwnerId;
    protected float shakeElapsedTime;
    protected float shakeDistance;
    protected Transform myTransform;

    CameraStaticPosition[] cameraStaticPositions;
    CameraStaticPosition cameraStaticPosition;
    CameraPositionController cameraPosController;
    Coroutine deathEffectCor;
    Collider col;
    GameObject JoystickLook;
    Camera myCamera;

    public static GameCamera instance {
        get
        {
            if (_instance == null)
            {
                _instance = (GameCamera)GameObject.FindObjectOfType(typeof(GameCamera));
                // Gathers the found camera's references so the forwarding methods can use them
                // right away.
                _instance.FindComponents();
            }

            return _instance;
        }
    }

    void Awake()
    {
        FindComponents();
    }

    void OnEnable()
    {
        // A shake coroutine stopped by OnDisable leaves its last offset behind, so the offset is
        // cleared before the camera is used again.
        offsetShake = Vector3.zero;
        SubscribeEvents(true);
    }

    void LateUpdate()
    {
        // While DeathEffectCor holds this flag it moves the camera itself, so the other modes must
        // not overwrite the position.
        if (deathEffectCorRunning)
            return;

        if (followTarget != null)
        {
            // offsetShake is applied only in follow mode; shakes while using a fixed position or a
            // look-at point have no visible effect.
            newPos = followTarget.position + offsetShake;
            myTransform.rotation = followTarget.rotation;
            myTransform.position = newPos;
            return;
        }

        if (positionTarget != null)
        {
            // Moving by a fraction of the remaining gap each frame eases in: at 60 fps about 17%
            // of the distance is covered per frame, and the steps shrink as the camera nears the
            // target.
            myTransform.position = Vector3.Slerp(myTransform.position, positionTarget.position, Time.deltaTime * 10f);
            myTransform.rotation = Quaternion.Slerp(myTransform.rotation, positionTarget.rotation, Time.deltaTime * 5f); 
            return;
        }

        if (lookAtTarget != null)
        {
            // A factor of 50 × deltaTime makes the turn close to instant at normal frame rates,
            // about 0.83 of the way per frame at 60 fps.
            transform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(lookAtTarget.position - myTransform.position), Time.deltaTime * 50f);
        }
    }

    public void SetPositionInstance(Transform _positionTarget)
    {
        positionTarget = _positionTarget;
    }

    /// <summary>
    /// Picks the first CameraStaticPosition with the requested type; if none matches, the camera
    /// keeps its current position target.
    /// </summary>
    public void SetPositionInstance(CameraStaticPosition.CameraPosType _cameraPosType)
    {
        for (int i = 0; i < cameraStaticPositions.Length; i++)
        {
            cameraStaticPosition = cameraStaticPositions[i];
            if (cameraStaticPosition.cameraPosType == _cameraPosType)
            {
                if (cameraStaticPosition != null)
                    SetPosition(cameraStaticPosition.transform);

                return;
            }
        }
    }

    public void SetLookAtInstance(Transform _lookAtTarget)
    {
        lookAtTarget = _lookAtTarget;
    }

    public void SetFollowTargetInstance(Transform _followTarget, int _ownerId)
    {
        followTarget = _followTarget;

        myOwnerId = _ownerId;

        // May replace followTarget with the target's dedicated camera point, so the assignment
        // above is only a fallback.
        SetCameraTarget(_followTarget);

        if (deathEffectCorRunning)
        {
            // Stops the endless death coroutine so LateUpdate resumes following the new target.
            StopCoroutine(deathEffectCor);
            deathEffectCorRunning = false;
        }
    }

    void SetCameraTarget(Transform targetPlayerTransform)
    {
        // выключаем скрипт смены позиции камеры перед сменой цели
        if (cameraPosController)
            cameraPosController.StopCamPosController();

        ComponentFinder componentFinder = targetPlayerTransform.GetComponent<ComponentFinder>();

        // If the target has no camera point, followTarget stays the target's own transform and no
        // controller is started.
        if (componentFinder.CameraPosition() != null)
        {
            followTarget = componentFinder.CameraPosition();
            cameraPosController = followTarget.GetComponent<CameraPositionController>();
            // включаем скрипт смены позиции камеры
            if (cameraPosController)
                cameraPosController.StartCamPosController();
        }
    }
	
	
	void ShowDeathEffectInstance(Vector3 lastPos)
    {
        deathEffectCor = StartCoroutine(DeathEffectCor(lastPos));
    }

    IEnumerator DeathEffectCor(Vector3 deathPos)
    {
        // Rises 5 units over 5 seconds while turning to face the death position, then idles
        // forever with the flag still set. This freezes the camera until SetFollowTarget or
        // OnDisable clears the flag.
        deathEffectCorRunning = true;
        Vector3 startPos = myTransform.position;
        Vector3 endPos = new Vector3(startPos.x, startPos.y + 5f, startPos.z);

        float maxEffectTime = 5f;
        float effectTime = 0f;

        while (effectTime < maxEffectTime)
        {
            myTransform.position = Vector3.Lerp(startPos, endPos, effectTime / maxEffectTime);
            transform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(deathPos - myTransform.position), Time.deltaTime * 50f);
            effectTime += Time.deltaTime;

            yield return null;
        }

        while (true)
        {
            yield return null;
        }
    }

    bool PointIsVisibleInstance(Vector3 _point)
    {
        // Points more than 40 units away or behind the camera count as hidden before any
        // projection is done.
        if (Vector3.Distance(_point, myTransform.position) > 40f)
            return false;

        if (Vector3.Dot(myTransform.forward, _point - myTransform.position) < 0f)
            return false;

        camPoint = myCamera.WorldToViewportPoint(_point);

        // The viewport test allows 10% past each screen edge, so points just off-screen still
        // count as visible.
        if (camPoint.x < 1.1f &&
           camPoint.x > -0.1f &&
           camPoint.y < 1.1f &&
           camPoint.y > -0.1f &&
           camPoint.z > -0.1f)
            return true;
        else
            return false;
    }

    public static void SetPosition(Transform _positionTarget)
    {
        instance.SetPositionInstance(_positionTarget);
    }

    public static void SetPosition(CameraStaticPosition.CameraPosType _cameraPosType)
    {
        instance.SetPositionInstance(_cameraPosType);
    }

    public static void SetLookAt(Transform _lookAtTarget)
    {
        instance.SetLookAtInstance(_lookAtTarget);
    }

    public static void SetFollowTarget(Transform _followTarget, int _ownerId)
    {
        instance.SetFollowTargetInstance(_followTarget, _ownerId);
    }

    public static void ShowDeathEffect(Vector3 lastPos)
    {
        instance.ShowDeathEffectInstance(lastPos);
    }

    public static bool PointIsVisible(Vector3 _point)
    {
        return instance.PointIsVisibleInstance(_point);
    }

    void CameraShake(Vector3 shakeEpicenter, float shakePowerCoeff)
    {
        if (followTarget == null)
            return;

        shakeDistance = (shakeEpicenter - followTarget.transform.position).magnitude;
        // Force falls off linearly with distance: 10 units against the 25-unit limit gives 100 ×
        // (1 - 0.4) = 60 before the power coefficient is applied, and anything beyond 25 units
        // gives 0.
        shakeForce = shakeDistance > maxShakeDistance ? 0f : maxShakeForce * (1f- (shakeDistance / maxShakeDistance));
        shakeForce = shakeForce * shakePowerCoeff;
        CameraShake(shakeForce);
    }

    void CameraShake(float shakeForce)
    {
        StartCoroutine(CameraShakeCour(shakeForce * 0.25f));
    }

    IEnumerator CameraShakeCour(float shakeForceCalculated)
    {
        if (isShaking == false)
        {
            isShaking = true;
            // For example, force 60 becomes 15 after the quarter factor, and 15 / 10 = 1 is
            // clamped up to 4. The loop then makes three offsets of 0.2, 0.1 and about 0.067
            // units, each held for 0.12 seconds. A shake requested while another is running is
            // dropped.
            shakeCount = (int)(shakeForceCalculated / 10);
            shakeCount = Mathf.Clamp(shakeCount, 4, 8);
            for (int i = 1; i < shakeCount; i++)
            {
                shakeElapsedTime = 0f;
                offsetShake = UnityEngine.Random.onUnitSphere * (shakeForceCalculated / (75 * i));
                while (shakeElapsedTime < shakeTime)
                {
                    shakeElapsedTime += Time.deltaTime;

                    yield return null;
                }
            }

            offsetShake = Vector3.zero;
            isShaking = false;
        }
    }

    void FindComponents()
    {
        myTransform = GetComponent<Transform>();

        GameObject staticPositionPool = GameObject.Find("CameraPositions");
        // Expects a scene object named CameraPositions holding the static camera points; the
        // camera starts at the DefaultCenter one.
        cameraStaticPositions = staticPositionPool.GetComponentsInChildren<CameraStaticPosition>();
        SetPosition(CameraStaticPosition.CameraPosType.DefaultCenter);
        myCamera = GetComponent<Camera>();

        MusicManager musicManager = ObjectFinder.MusicManager;
        if (musicManager != null)
        {
            Transform musicManagerTransform = musicManager.transform;
            // Parents the music manager to the camera at its origin so it moves with the camera.
            musicManagerTransform.SetParent(transform);
            musicManagerTransform.localPosition = Vector3.zero;
        }
    }

    void SubscribeEvents(bool subscribe)
    {
        if (subscribe)
        {
            // The events are static, so OnDisable removes these handlers again; otherwise each new
            // enable would register duplicates.
            HitEffect.OnExplosionCameraShake += CameraShake;
            CharacterStats.OnHitCameraShake += CameraShake;
            Bullet.OnCameraShake += CameraShake;
        }
        else
        {
            HitEffect.OnExplosionCameraShake -= CameraShake;
            CharacterStats.OnHitCameraShake -= CameraShake;
            Bullet.OnCameraShake -= CameraShake;
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
        SubscribeEvents(false);
        // StopAllCoroutines also ends the death effect, so the flag is reset to match.
        deathEffectCorRunning = false;
    }
}
