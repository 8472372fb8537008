using UnityEngine;

public class LoadingAnimator : MonoBehaviour {

    [Tooltip("Angular Speed in degrees per seconds")]
	public float speed = 180f; // in degrees per second

    private RectTransform myTransform;

	// Use this for initialization
	void Awake () 
	{
        myTransform = GetComponent<RectTransform>();	
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Frame-rate independent: at the default 180 degrees per second, one full turn takes 2
        // seconds.
        myTransform.Rotate(0f, 0f, speed * Time.deltaTime);
	}
}
