/*
 * Toggles the player between their own model and a vehicle through one button. Activating it with
 * a model shows the outside sprite and wires the press to enter the vehicle. Entering swaps the
 * handler to exit, and exiting swaps it back. Hidden disables the image and drops all listeners.
 */
using UnityEngine;
using UnityEngine.UI;


public class VehicleButton : MonoBehaviour
{
	public Sprite outsideImageSprite;
	public Sprite insideImageSprite;

	public enum VehicleMode { Hidden, Inside, Outside};
	
	private GameObject targetPlayerGo;
	private Button myButton;
	private GameObject activePlayer;
	private Image image;
	private PlayerSpawner playerSpawner;

	private void Awake()
	{
		myButton = GetComponent<Button>();
		image = GetComponent<Image>();
		// Starts hidden until ActivateVehicleButton supplies a model.
		SetButtonMode(VehicleMode.Hidden);

		playerSpawner = ObjectFinder.GetPlayerSpawner();
	}

	public void SetButtonMode(VehicleMode mode)
	{
		if(mode == VehicleMode.Inside)
		{
			image.enabled = true;
			image.sprite = insideImageSprite;

			// Clearing first keeps exactly one handler on the button after each mode change.
			myButton.onClick.RemoveAllListeners();
			myButton.onClick.AddListener(delegate {
				GetOutOfVehile();
			});
		}else if(mode == VehicleMode.Outside)
		{
			image.enabled = true;
			image.sprite = outsideImageSprite;

			myButton.onClick.RemoveAllListeners();
			myButton.onClick.AddListener(delegate
			{
				GetIntoVehile();
			});

		}else if(mode == VehicleMode.Hidden)
		{
			image.enabled = false;

			myButton.onClick.RemoveAllListeners();

		}

	}

	public void ActivateVehicleButton(GameObject newPlayerModel)
	{
		targetPlayerGo = newPlayerModel;
		SetButtonMode(VehicleMode.Outside);
	} 

	public void DeactivateVehicleButton()
	{
		targetPlayerGo = null;
		SetButtonMode(VehicleMode.Hidden);
	}

	private void GetIntoVehile()
	{
		Debug.Log("Get in Vehicle");

	    playerSpawner.ChangeActivePlayer(targetPlayerGo);
		activePlayer = PlayerSpawner.myActivePlayer;

        // The button flips to Inside only if the spawner reports an active player afterwards;
        // otherwise it keeps its Outside handler.
        if (activePlayer != null)
		{
		    SetButtonMode(VehicleMode.Inside);
		}
		
	}

	private void GetOutOfVehile()
	{
		Debug.Log("Get in Vehicle");

		playerSpawner.RestoreActivePlayer();
		activePlayer = PlayerSpawner.myActivePlayer;

		if(activePlayer != null)
		{
			SetButtonMode(VehicleMode.Outside);
		}

	}

	private void HideButton()
	{
		Debug.Log("HideButton");
	}

}
