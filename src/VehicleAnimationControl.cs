/*
 * Turns a vehicle turret toward lookAtObj. towerHorizontal yaws about its own up axis toward the
 * target's projection onto its plane, and towerVertical pitches toward the target. Both turn by at
 * most rotationSpeed degrees per second. Pitch is applied only while the wanted rotation is within
 * 45 degrees of the barrel's rotation captured on enable.
 */
using UnityEngine;
using System.Collections;

public class VehicleAnimationControl : PlayerAnimationControl {
    public Transform towerHorizontal;
    public Transform towerVertical;
    public float rotationSpeed = 3f;
    Vector3 targetPos;
    Vector3 v3;
    float distanceToPlane;
    Vector3 planePoint;
    Quaternion qWPhorizontal;
    Quaternion qWPVertical;
    Quaternion qWPVerticalStart;

    void OnEnable() {
        // The pitch rest pose is recaptured on each enable, and the 45 degree limit is measured
        // from it.
        this.qWPVerticalStart = this.towerVertical.localRotation;
        StartCoroutine(FollowTargetCor());
    }

    IEnumerator FollowTargetCor() {
        yield return null;
        while(true) {
            if (lookAtObj != null) {
                targetPos = lookAtObj.position;
                // Signed height of the target above the horizontal tower's plane; subtracting it
                // along up gives the target's point in that plane.
                distanceToPlane = Vector3.Dot(towerHorizontal.up, targetPos - towerHorizontal.position);
                planePoint = targetPos - towerHorizontal.up * distanceToPlane;
                qWPhorizontal = Quaternion.LookRotation(planePoint - towerHorizontal.position, towerHorizontal.up);
                // Height as y and flat distance as z, so LookRotation yields only a pitch; e.g.
                // height 1 at distance 1 is a 45 degree tilt.
                v3 = new Vector3(0, distanceToPlane, (planePoint - towerVertical.position).magnitude);
                this.qWPVertical = Quaternion.LookRotation(v3);

                towerHorizontal.rotation = Quaternion.RotateTowards(towerHorizontal.rotation, this.qWPhorizontal, rotationSpeed * Time.deltaTime);
                if (Quaternion.Angle(this.qWPVerticalStart, this.qWPVertical) <= 45f)
                    towerVertical.localRotation = Quaternion.RotateTowards(towerVertical.localRotation, qWPVertical, rotationSpeed * Time.deltaTime);
            }
            yield return null;
        }
    }
}
