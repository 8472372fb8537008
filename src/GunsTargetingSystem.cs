/*
 * Keeps up to two gun barrels pointed at a shared aim point, localTarget, set along its parent's
 * local z axis at a smoothed distance from a look-at target found through the root's
 * ComponentFinder. The search waits one frame after Start; if no target is found the coroutine
 * ends and the barrels are never aimed.
 */
using UnityEngine;
using System.Collections;

public class GunsTargetingSystem : MonoBehaviour
{
    public Transform gun1;
    public Transform gun2;
    public Transform localTarget;
    private Transform lookAtTarget;
    private Transform myTransform;

    private float offset, offsetFrameAgo;

    void Start()
    {
        myTransform = transform;
        StartCoroutine(BarrelsLookAtTargetCor());
    }

    private IEnumerator BarrelsLookAtTargetCor()
    {
        yield return null;
        var cf = transform.root.GetComponent<ComponentFinder>();

        lookAtTarget = cf.FactLookAt();


        if (lookAtTarget == null)
        {
            yield break;
        }


        while (true)
        {
            yield return null;
            // The distance is smoothed at 10 × frame time toward the real one, then clamped to
            // 5..50, so very near or far targets aim at those limits.
            offset = Mathf.Lerp(offset, Vector3.Distance(myTransform.position, lookAtTarget.position), Time.deltaTime * 10);
            offset = Mathf.Clamp(offset, 5, 50);
            // Barrels are re-aimed only when the smoothed value changes, so a settled distance
            // costs no LookAt calls.
            if (offset != offsetFrameAgo)
            {
                offsetFrameAgo = offset;
                if (offset < 5) offset = 5;
                localTarget.localPosition = new Vector3(0, 0, offset);
                if (gun1 != null)
                {
                    gun1.LookAt(localTarget);
                }
                if (gun2 != null)
                {
                    gun2.LookAt(localTarget);
                }
            }
        }


    }


}
