/*
 * Base health bar that finds its child Slider in Awake, fixes its maximum at 1 and shows health as
 * a fraction of maximum health. Its other virtual methods are empty hooks for subclasses to fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthSlider : MonoBehaviour {

	protected Slider slider;

	void Awake () {
		FindComponents ();	
	}
	
	//******************************
	public virtual void Initialize (Transform owner, string ownerName, bool isPlayer, bool isAlly, bool myActor) {

	}



    //******************************
    public virtual void UpdateProps(bool isPlayer, bool isAlly, bool myActor)
    {

    }
    
    //********************************
    public virtual void SetInvisible(bool invisible)
    {

    }


    //*******************
    public virtual void ShowChatMessageIcon(Sprite _sprite) {

    }
    
    
	
    //**************************
    public void SetSliderDirection (bool toRight) {
		// True fills the bar from left to right, and false fills it from right to left.
		if (toRight) {
			slider.direction = Slider.Direction.LeftToRight;
		}else {
			slider.direction = Slider.Direction.RightToLeft;
		}

	}
		
	//*********************
	protected virtual void FindComponents () {
		slider = GetComponentInChildren<Slider> ();
		// The maximum is fixed at 1 because SetValue passes a fraction rather than raw health.
		slider.maxValue = 1;
	}

	//********************
	public virtual void SetValue (bool show, float health, float maxHealth) {

		// Health of 30 out of 120 sets the slider to 0.25.
		slider.value = health / maxHealth;
	}


	//*************************
	public virtual void DisableHealthSlider () {
		
	}

	//*************************
	public virtual void DestroyHealthSlider () {
		
	}

	
}
