/*
 * Tilts two child platforms to fake inertia. A coroutine samples the roll platform's world
 * position about every maxWaitTime seconds and takes the change in displacement between samples.
 * It turns the sideways part of that change into a roll angle and the forward part into a pitch
 * angle. Each frame the shown angles ease toward those targets and are written as local rotations.
 * The coroutine runs only while the component is enabled.
 */
using UnityEngine;
using System.Collections;

public class SpaceshipAnimationControl : MonoBehaviour {
    public Transform krengenPlatform, tangagePlatform;
    public float minHeight, maxHeight;
    public float maxChangeHeightTime = 1f;

    float krengenSpeed, krengenSpeedDynamic, krengenSpeedDynamicLerp;
    float tangageSpeed, tangageSpeedDynamic, tangageSpeedDynamicLerp;
    Vector3 wpLocalRot;
    float waitTime, maxWaitTime = 0.3f;
    Vector3 myPos, myPosFrameAgo;
    Vector3 movingSpeed;
    Vector3 movingSpeedFrameAgo;
    Vector3 speedDynamic;

    void Awake() {
        // Seeds the first sample so the first displacement isn't measured from the world origin.
        this.myPos = this.krengenPlatform == null ? this.transform.position : this.krengenPlatform.position;
    }

    void Start() {
        if (ObjectFinder.GetDemoMode()) {
            minHeight = 1.5f;
            maxHeight = 1.8f;
        }
        ChackLocalControl();
    }

    void OnEnable() {
        // Started on each enable, since OnDisable stops it.
        StartCoroutine(CheckKrengen());
    }

    public void ChackLocalControl() {       
    }

    IEnumerator CheckKrengen() {
        while (true) {
            //krengen
            if (krengenPlatform != null && waitTime > this.maxWaitTime) {
                //dynamics
                myPosFrameAgo = myPos;
                myPos = this.krengenPlatform.position;
                movingSpeedFrameAgo = movingSpeed;
                movingSpeed = this.myPos - this.myPosFrameAgo;
                speedDynamic = movingSpeed - movingSpeedFrameAgo;
                // movingSpeed is displacement per sample, not per second; its change projected on
                // the platform's left axis drives roll.
                krengenSpeed = Vector3.Dot(-this.krengenPlatform.right, speedDynamic);
                // Scaled by 100 and clamped to ±45 degrees: a change of 0.2 gives 20, and 0.6
                // gives 60, capped to 45.
                krengenSpeedDynamic = Mathf.Clamp(krengenSpeed * 100f, -45f, 45f);
                if (tangagePlatform != null) {
                    tangageSpeed = Vector3.Dot(tangagePlatform.forward, speedDynamic);
                    tangageSpeedDynamic = Mathf.Clamp(tangageSpeed * 100f, -45f, 45f);
                }
                // Resetting here limits sampling to once per maxWaitTime, so frame-to-frame jitter
                // doesn't drive the tilt.
                this.waitTime = 0f;
            }
            this.waitTime += Time.deltaTime;

            if (krengenPlatform != null) {
                // Closes 5*deltaTime of the remaining gap each frame, about 8% at 60 fps, so the
                // tilt trails its target instead of snapping.
                krengenSpeedDynamicLerp = Mathf.Lerp(krengenSpeedDynamicLerp, krengenSpeedDynamic, 5f * Time.deltaTime);
                this.krengenPlatform.localRotation = Quaternion.Euler(0f, 0f, krengenSpeedDynamicLerp);
            }

            if (tangagePlatform != null) {
                tangageSpeedDynamicLerp = Mathf.Lerp(tangageSpeedDynamicLerp, tangageSpeedDynamic, 5f * Time.deltaTime);
                tangagePlatform.localRotation = Quaternion.Euler(tangageSpeedDynamicLerp, 0f, 0f);
            }

            yield return null;
        }
    }

    void OnDisable() {
        StopAllCoroutines();
    }
}
