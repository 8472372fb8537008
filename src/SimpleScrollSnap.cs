using UnityEngine;

/// <summary>
/// Vertical list that lerps its panel so the element closest to center sits there, or the chosen
/// element when the arrows were used.
/// </summary>
public class SimpleScrollSnap : MonoBehaviour
{
    public RectTransform panel; //To hold the ScrollPanel
    public GameObject[] elements; //To hold the child elements of ScrollPanel
    public RectTransform center; //Center to compare the distance for each element to the center elements

    private float[] distance; //All element's distance to center
    private float[] distanceAbs;
    private float[] distReposition;

    private bool dragging;
    private bool listing;

    private int minElementNum;
    private int targetElementNum;
    private int activeElementNum;
	private int targetElementItemIndex;

    private int bttnLenght; //Number of buttons = Number of child elements of ScrollPanel

   

	private float healthSliderValue;
	private float speedSliderValue;
	private float damageSliderValue;

	private float minDistance;

	private RectTransform centerTransform;

	//These variables are for the lerp
	private float newY;
	private Vector2 newPosition;

	

	void Awake()
	{
		bttnLenght = elements.Length;
		centerTransform = center.GetComponent<RectTransform>();
	}

    void OnEnable()
    {
        // Arrays are rebuilt on enable with the element count taken in Awake, so elements must not
        // change size after Awake.
        distance = new float[bttnLenght];
        distanceAbs = new float[bttnLenght];
        distReposition = new float[bttnLenght];

        SnapProcess();

        listing = false;
        dragging = false;
    }

	
    public void SnapProcess()
    {
    }

   

    void OnDisable()
    {
        listing = false;
        dragging = false;
        distance = null;
        distanceAbs = null;
        distReposition = null;
    }

	void Update()
	{

		//Get distance and position of each button in the content setup
			for(int i = 0; i < elements.Length; i ++)
			{
				// Distance is measured on world Y. The equal-distance check below keeps the last
				// index on a tie.
				distReposition[i] = center.position.y - elements [i].GetComponent<RectTransform>().position.y;
				distanceAbs [i] = center.position.y - elements [i].transform.position.y;
				distance [i] = Mathf.Abs(distReposition [i]);
			}

        //Find min distance
        minDistance = Mathf.Min(distance);

        //Find the button which has the min distance (this will be the center button)
			for(int a = 0; a < elements.Length; a ++)
			{
				if (minDistance == distance [a])
				{
					minElementNum = a;			
				}
			}
	
        // While listing, the arrow choice overrides the nearest element until a drag starts.
        if (!listing)
        {
            targetElementNum = minElementNum;
        }

        //Snap to center button
		print("" + elements[targetElementNum].GetComponent<RectTransform>().anchoredPosition.y + "     " + panel.anchoredPosition.y);
		if(!dragging)
		{
			LerpToBtn(elements[targetElementNum].GetComponent<RectTransform>().anchoredPosition.y);
		}
    }

    //Lerping between buttons
    void LerpToBtn(float position)
    {

		// Frame-rate-dependent easing. At 60 fps it moves about a third of the remaining gap each
		// frame.
		newY = Mathf.Lerp(panel.anchoredPosition.y, position,Time.deltaTime * 20);
		newPosition = new Vector2(panel.anchoredPosition.x,newY);

        panel.anchoredPosition = newPosition;
	

        if (activeElementNum != targetElementNum)
        {
            activeElementNum = targetElementNum;
            SnapProcess();
        }
    }

	//Is player dragging slider
    public void IsDragging(bool drag)
    {
        // A new drag cancels arrow navigation.
        if (drag == true)
            listing = false;

        dragging = drag;
        
    }

    //Go to the button when arrows buttons are used
    public void GoToElement(int changePosCount)
    {

		listing = true;

		// Steps are counted from the nearest element and wrap past either end. For example, -1
		// from index 0 goes to the last element.
		int newElementPos = minElementNum + changePosCount;

		//Going from first to last
		if(newElementPos < 0)
		{
			newElementPos = elements.Length - 1;

		}

		//Going from last to first
		if(newElementPos > (elements.Length - 1))
		{
			newElementPos = 0;

		}

        targetElementNum = newElementPos;
		
    }
}
