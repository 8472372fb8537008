/*
 * Syncs an object's local position and rotation over Photon and smooths the remote copies. The
 * owner measures its own speed in Update and writes position, speed and rotation in
 * OnPhotonSerializeView. Other clients read them, keep the previous network position in a
 * one-entry queue, and each frame lerp toward the latest position plus an extrapolated offset. The
 * first update received snaps the transform straight to the network values, and this script moves
 * nothing before one arrives. Both ends need the same syncPosition and syncRotation settings,
 * since values are read in the order they were written.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkTransformAgent : UnityEngine.MonoBehaviour, IPunObservable            
{
    #region Variables        
    public bool syncPosition = true;
    public bool syncRotation = true;
    public float teleportIfDistanceGreaterThen = 3f;
    public bool extrapolateIncludingRoundTripTime = true;
    public float extrapolateCoeff = 1f;    
    public float interpolatePositionSpeed = 10f;
    public float interpolateRotationSpeed = 10f;
    
    float movingTimeCheck = 0f;
    float movingTimeCheckCooldown = 0.1f;
    
    int extrapolateNumberOfStoredPositions = 1;
    Queue<Vector3> m_OldNetworkPositions = new Queue<Vector3>();
    Transform myTransform;

    [SerializeField]
    private float linearMovingSpeed;
    public float LinearMovingSpeed
    {
        get { return linearMovingSpeed; }
        set { linearMovingSpeed = value; }
    }    

    private PhotonView m_PhotonView;    
    private bool m_firstTake;
    private bool m_ReceivedNetworkUpdate;
    private float sendRateOnSerialize;
    private float timePassed;    
    private Vector3 targetPosition;
    private Vector3 extrapolatePosition;
    private Vector3 moveDelta;
    private Vector3 readPosition;
    private Vector3 posOneFrameAgo;
    private Vector3 movingVector;
    private Vector3 m_NetworkPosition;
    private Quaternion m_NetworkRotation;
    private double m_LastSerializeTime;
    private float estimatedSpeed;    
    #endregion
    #region Methods

    void Awake()
    {
        m_PhotonView = GetComponent<PhotonView>();
        myTransform = transform;

        UnityEngine.AI.NavMeshAgent agent = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
        if (agent != null)
        {
            // A NavMeshAgent that cannot turn leaves rotation out of the stream entirely.
            if (agent.angularSpeed == 0)
            {
                syncRotation = false;
            }
        }
    }

    void OnEnable()
    {
        m_firstTake = true;
        // Read once here, then used to turn the gap between two received positions into units per
        // second.
        sendRateOnSerialize = PhotonNetwork.sendRateOnSerialize;        
    }
    void Update()
    {        
        if (m_PhotonView.isMine)
        {
            if (movingTimeCheck > movingTimeCheckCooldown)
            {
                // Speed is taken over the whole interval since the last sample, just over 0.1
                // seconds: moving 0.5 units in 0.125 seconds gives 4 units per second. This runs
                // whether or not the client is connected.
                movingVector = myTransform.position - posOneFrameAgo;
                posOneFrameAgo = myTransform.position;                

                linearMovingSpeed = (movingVector / movingTimeCheck).magnitude;
                movingTimeCheck = 0f;
            }
            movingTimeCheck += Time.deltaTime;
        }


        if (!PhotonNetwork.connected)
        {
            return;
        }
        if (!m_PhotonView.isMine)
        {
            UpdatePosition();
        }
    }

    void UpdatePosition()
    {
        if (!m_ReceivedNetworkUpdate)
        {
            return;
        }                
        myTransform.localPosition = UpdatePosition(myTransform.localPosition);
        if (syncRotation)
        {
            myTransform.localRotation = Quaternion.Lerp(myTransform.localRotation, m_NetworkRotation, Time.deltaTime * interpolateRotationSpeed);
        }
    }
    public Vector3 UpdatePosition(Vector3 currentPosition)
    {
        targetPosition = m_NetworkPosition + GetExtrapolatedPositionOffset();
        currentPosition = Vector3.Lerp(currentPosition, targetPosition, Time.deltaTime * interpolatePositionSpeed);
        // A sender reporting under 0.1 units per second counts as standing still and is placed
        // exactly at its network position, so no extrapolated drift remains.
        if (linearMovingSpeed < 0.1f)
        {
            currentPosition = m_NetworkPosition;
        }

        // If smoothing falls too far behind, more than 3 units with the default, the object jumps
        // to the network position; a value of zero or less turns this off.
        if (teleportIfDistanceGreaterThen > 0f && Vector3.Distance(currentPosition , m_NetworkPosition) > teleportIfDistanceGreaterThen)
        {
            currentPosition = m_NetworkPosition;
        }

        return currentPosition;
    }
            
    //Using 1 position from cache list for extrapolation needs adequate ping for smooth gamplay experience, otherwise use more than 1 position, Interpolation BONUS.
    private Vector3 GetOldestStoredNetworkPosition()
    {
        Vector3 result = m_NetworkPosition;

        if (m_OldNetworkPositions.Count > 0)
        {
            result = m_OldNetworkPositions.Peek();
        }

        return result;
    }
    public Vector3 GetExtrapolatedPositionOffset()
    {
        timePassed = (float)(PhotonNetwork.time - m_LastSerializeTime);

        if (extrapolateIncludingRoundTripTime)
        {
            timePassed += PhotonNetwork.GetPing() / 1000f;
        }
        extrapolatePosition = Vector3.zero;
        // With one update expected every 1/sendRate seconds, the gap times the rate is a velocity.
        // A 0.5 unit step at 10 sends per second gives 5 units per second, and after 0.05 seconds
        // plus a 100 ms ping the offset is 5 × 0.15 = 0.75 units before extrapolateCoeff.
        moveDelta = (m_NetworkPosition - GetOldestStoredNetworkPosition()) * sendRateOnSerialize;
        extrapolatePosition = moveDelta * timePassed;
        extrapolatePosition = extrapolatePosition * extrapolateCoeff;
        return extrapolatePosition;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        OnPhotonSerializeViewPosition(myTransform.localPosition, stream, info);
        if (syncRotation)
        {
            if (stream.isWriting)
            {
                stream.SendNext(myTransform.localRotation);
            }
            else
            {
                m_NetworkRotation = (Quaternion)stream.ReceiveNext();
            }
        }
        if (stream.isReading)            
        {
            m_ReceivedNetworkUpdate = true;
            if (m_firstTake)
            {
                m_firstTake = false;
                if (syncPosition)
                {
                    myTransform.localPosition = m_NetworkPosition;
                }
                if (syncRotation)
                {
                    myTransform.localRotation = m_NetworkRotation;
                }
            }
        }
    }    
    public void OnPhotonSerializeViewPosition(Vector3 currentPosition, PhotonStream stream, PhotonMessageInfo info)
    {
        if (!syncPosition)
        {
            return;
        }
        if (stream.isWriting)
        {
            stream.SendNext(currentPosition);
            stream.SendNext(linearMovingSpeed);
            m_NetworkPosition = currentPosition;
        }
        else
        {
            readPosition = (Vector3)stream.ReceiveNext();
            linearMovingSpeed = (float)stream.ReceiveNext();            
            // On the first read the queue is empty, so the old position equals the new one and the
            // first extrapolation offset is zero.
            if (m_OldNetworkPositions.Count == 0)
            {
                m_NetworkPosition = readPosition;
            }
            m_OldNetworkPositions.Enqueue(m_NetworkPosition);
            m_NetworkPosition = readPosition;
            // Only one older position is kept, so the delta always spans the last two received
            // updates.
            while (m_OldNetworkPositions.Count > extrapolateNumberOfStoredPositions)
            {
                m_OldNetworkPositions.Dequeue();
            }
        }
        // The time is stamped when sending and when receiving, but only the receiver uses it as
        // the base for extrapolation.
        m_LastSerializeTime = PhotonNetwork.time;
    }    
    #endregion
}
