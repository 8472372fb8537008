using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraPositionController : MonoBehaviour 					//a helper controller to manipulate the camera
{	
	public Transform lookTarget;										//the camera lookTarget
	private float zoomMaxTime = 1.0f;									//max time for the zoom to complete its route to target
	private float zoomTime;												//zoom variable containing its current time
	private float defaultPosChangeTime;
	private bool controlZoomed;											//if the player has zoomed the camera with its control
	private bool autoZoomed;											//if the camera is zoomed automatically
	private bool zoomCorRunning;										//if the zoom coroutine is running
	private bool defaultCorRunning;										//if the 2nd zoom cor is running
	private Vector3 initialPositiion;									//the initial camera position in the beginning	
	private Vector3 targetPosition;										//target position
	private Vector3 defaultPosition;									//default position, this value will change depending on autoZoom
	private Vector3 targetDefaultPosition;								//target default position
	private Vector3 lookTargetPos;										//target position for the camera to look at
	private float targetPositionOffset;									//the target offset that will be added according to the camera offset
	private float currentOffset;										//the current offset that camera has
	private float lastAutoZoomVal;										
	private Coroutine zoomCor;											//reference for the zoom coroutine
	private Coroutine defaultPosCor;									//reference for the dafault position change coroutine
	private Transform myTransform;										//a transform reference for itself

	//info to return the zoom state
	public bool ConrolZoomed
	{
		get{return controlZoomed;}
	}
	public bool AutoZoomed
	{
		get{return autoZoomed;}
	}

	private void Awake () 
	{
		myTransform = transform;
		initialPositiion = myTransform.localPosition;
		defaultPosition = initialPositiion;								//initially their values are the same
	}

	public void StopCamPosController()
	{
		zoomCorRunning = false;
		defaultCorRunning = false;
		defaultPosition = initialPositiion;
		myTransform.localPosition = initialPositiion;					//reset camera to initial position
		StopAllCoroutines();											//stop all coroutines to prevent player's keeping old settings
	}

	public void StartCamPosController()
	{

	}

	/// <summary>
	/// Repeated values are ignored, so calling this every frame with the same zoom does not restart
	/// the move.
	/// </summary>
	public void SetAutoZoom(float _autoZoomValue)
    {
        if (lastAutoZoomVal == _autoZoomValue)
        {
            return;
        }

        lastAutoZoomVal = _autoZoomValue;
        // Zero means no auto zoom and the default position returns to where it started. The
        // player's own zoom offset is left as it is.
        autoZoomed = _autoZoomValue == 0 ? false : true;

        if (autoZoomed)
        {
           targetDefaultPosition = new Vector3(0, 0, _autoZoomValue);
        }
        else
        {
        	 targetDefaultPosition = initialPositiion;
        }
       
        // A new target during a running move restarts the timer instead of starting a second
        // coroutine.
        if (defaultCorRunning)											//when this value is changed while the cor is running,
    	{	
    		defaultPosChangeTime = 0f;									//then reset the timer and its going to happen again in the coroutine
    	}
    	else
    	{
    		defaultPosCor = StartCoroutine(DefaultPosCor());		//if its not, then just start its coroutine
    	}
    }

	/// <summary>
	/// A control zoom overrides the default position; zero returns the camera to the current
	/// default.
	/// </summary>
	public void SetControlZoom(float _zoomValue)
	{
		controlZoomed = _zoomValue == 0 ? false : true;					//player has zoomed if its value is not 0
		targetPositionOffset = _zoomValue;								//the target position offset to add to the 

		if (controlZoomed)												//if the player zoomed
		{
			targetPosition = new Vector3(0, 0, targetPositionOffset);	//this is the target position then
		}
		else
		{
			targetPosition = defaultPosition;							//otherwise just return back to default position
		}

		if (zoomCorRunning)												//when this value is changed while the cor is running,
		{	
			zoomTime = 0f;												//then reset the timer and its going to happen again in the coroutine
		}
		else
		{
			zoomCor = StartCoroutine(ZoomCor());						//if its not, then just start its coroutine
		}
	}

	protected IEnumerator ZoomCor()
	{
		zoomCorRunning = true;
		zoomTime = 0f;
		while(zoomTime < zoomMaxTime)
		{
			zoomTime += Time.deltaTime;
			// The target is recomputed each frame so a default-position move running alongside is
			// still followed.
			targetPosition = controlZoomed ? new Vector3(0, 0, targetPositionOffset) : defaultPosition;
			// The blend factor reaches 1 at zoomMaxTime, so the last frame lands exactly on the
			// target.
			myTransform.localPosition = Vector3.Slerp(myTransform.localPosition, targetPosition, zoomTime / zoomMaxTime);
			yield return null;
		}
		zoomCorRunning = false;
	}

	protected IEnumerator DefaultPosCor()
	{
		defaultCorRunning = true;
		defaultPosChangeTime = 0f;
		while(defaultPosChangeTime < zoomMaxTime)
		{
			defaultPosChangeTime += Time.deltaTime;
			defaultPosition = Vector3.Slerp(defaultPosition, targetDefaultPosition, defaultPosChangeTime / zoomMaxTime);
			// A player zoom takes priority, so only the stored default moves while it is active.
			if (!controlZoomed)											//if player hasn't zoomed already, also apply to the current position
			{
				myTransform.localPosition = defaultPosition;
			}
			yield return null;
		}
		defaultCorRunning = false;
	}
	
	private void OnDisable()
	{
		if (zoomCor != null || defaultPosCor != null)
		{
			StopAllCoroutines();
		}
		// The stopped moves start again with the next zoom.
		zoomCorRunning = false;
		defaultCorRunning = false;
	}
}
