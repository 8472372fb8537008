/*
 * Bobs the object on a sine wave around the height startY. When a NavMeshAgent is enabled, the
 * wave goes into its baseOffset; otherwise the transform's world Y is eased toward it. Without an
 * agent, startY is replaced by the object's own height one frame after enabling.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Hover: MonoBehaviour {

    public bool hover = true;
    public float hoverSpeed = 1;
    public float hoverDiap = 0.5f;
    public float startY = 1.2f;

    private float currentLerpTime;
    private NavMeshAgent navMeshAgent;
    private NetworkAgent networkAgent;
    private float offset;
    private float targetOffset;
    private Vector3 targetPosition;
    private Transform myTransform;

    void Awake()
    {
        myTransform = GetComponent<Transform>();
    }
    void OnEnable()
    {
        currentLerpTime = 0;
        navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        if (navMeshAgent == null)
        {
            StartCoroutine(startHover());
        }
    }

    void Update()
    {
        if (!hover)
        {
            return;
        }

        currentLerpTime += Time.deltaTime * hoverSpeed;
        // Wrapping the phase at 2π keeps it small without a jump, since the sine is equal at 0 and
        // 2π.
        if (currentLerpTime > Mathf.PI * 2)
        {
            currentLerpTime = 0;
        }
        // With startY 1.2 and hoverDiap 0.5, the target swings between 0.7 and 1.7.
        offset = Mathf.Sin(currentLerpTime) * hoverDiap;
        targetOffset = startY + offset;

        if (navMeshAgent != null && navMeshAgent.enabled)
        {
            // Easing by deltaTime makes the height trail the wave rather than follow it exactly.
            navMeshAgent.baseOffset = Mathf.Lerp(navMeshAgent.baseOffset, targetOffset, Time.deltaTime);
        }
        else
        {
            targetPosition = new Vector3(myTransform.position.x, targetOffset, myTransform.position.z);
            myTransform.position = Vector3.Lerp(myTransform.position, targetPosition, Time.deltaTime);
        }
    }

    IEnumerator startHover()
    {
        yield return null;

        startY = transform.position.y;
    }
}
