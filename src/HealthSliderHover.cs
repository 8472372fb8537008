/*
 * Places a health bar and a name label over an owner in screen space, moves them with the owner
 * each frame while shown, and moves them far off screen when they are not shown. Initialize
 * parents the bar to the health-bar canvas and the label to a separate text canvas. It picks a
 * colour and makes the bar either permanent (maxLifeTime 0, followed at once) or timed
 * (maxLifeTime 2, disabled until SetValue shows it). Show holds the alpha for two thirds of
 * maxLifeTime, fades over the last third, then calls DisableHealthSlider. The three bool flags
 * track which coroutines are running, so anything that stops coroutines must reset them by hand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthSliderHover : HealthSlider
{
	private float lifeTime;

	private float fadeTime;

	private float stayTime;

	private float showChatIconTime;

	private float screenLeftBorder;

	private float screenRightBorder;

	private float screenTopBorder;

	private float screenBottomBorder;

	private Transform ownerTransform;

	private Transform myTransform;

	private Transform textTransform;

	private CanvasGroup canvasGroup;

	public Text nameText;

	public Image sliderImage;

	public Image chatIconImage;

	private Vector3 healthBarOffset;

	private Vector3 nameOffset;

	private Vector3 worldPos;

	private Vector3 screenPos;

	private Vector3 directionToTarget;

	private Transform cameraTransform;

	private Coroutine followOwnerCor;

	private Coroutine showCor;

	private Coroutine showChatIconCor;

	private bool initialized;

	private bool showCorRunning;

	private bool followCorRunning;

	private bool showChatIconCorRunning;

	private bool sliderParked;

	public float baseHealthBarOffset = 1f;

	public float baseNameOffset = 1.05f;

	public float maxLifeTime = 2f;

	public Color allyColor = new Color(0f, 1f, 0f, 0.5f);

	public Color enemyColor = new Color(1f, 0f, 0f, 0.5f);

	public Color teamColor = new Color(1f, 0f, 0f, 0.5f);

	private float maxAlpha = 1f;

	private Camera mainCamera;

	private float coeff;

	/// <summary>
	/// Uses myTransform and canvasGroup, which FindComponents assigns, so FindComponents must have
	/// run before this.
	/// </summary>
	public override void Initialize(Transform _owner, string _ownerName, bool _isPlayer, bool _myTeam, bool _myActor)
	{
		ownerTransform = _owner;
		Transform healthBarCanvasTransform = ObjectFinder.GetHealthBarCanvasTransform();
		Transform textCanvasTransform = ObjectFinder.GetTextCanvasTransform();
		mainCamera = ObjectFinder.GetCamera();
		cameraTransform = mainCamera.transform;
		// Object.Destroy only takes effect after the current frame, so the rest of Initialize
		// still runs.
		if (healthBarCanvasTransform == null)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		// Team members get a permanent bar; everyone else gets a bar that disappears 2 seconds
		// after the last SetValue.
		if (_myTeam)
		{
			maxLifeTime = 0f;
		}
		else
		{
			maxLifeTime = 2f;
		}
		myTransform.SetParent(healthBarCanvasTransform, false);
		myTransform.localScale = new Vector3(1f, 1f, 1f);
		if (nameText != null)
		{
			textTransform = nameText.transform;
			// The label moves to its own canvas, so FollowOwner and ParkSlider position it
			// separately from the bar.
			textTransform.SetParent(textCanvasTransform);
			nameText.text = _ownerName;
		}
		if (_myActor)
		{
			sliderImage.color = allyColor;
		}
		else if (_myTeam)
		{
			sliderImage.color = teamColor;
		}
		else
		{
			sliderImage.color = enemyColor;
		}
		// Permanent bars set showCorRunning even though no Show coroutine runs, because
		// FollowOwner only tracks the owner while that flag is true.
		if (maxLifeTime > 0f)
		{
			DisableHealthSlider();
		}
		else
		{
			showCorRunning = true;
			followOwnerCor = StartCoroutine(FollowOwner());
		}
		if (chatIconImage != null)
		{
			chatIconImage.enabled = false;
		}
		// Parked until FollowOwner's first on-screen frame places it.
		ParkSlider();
		initialized = true;
	}

	public override void ShowChatMessageIcon(Sprite _sprite)
	{
		base.ShowChatMessageIcon(_sprite);
		// The icon only appears while the bar is on screen. A new message during a running icon
		// restarts its 3-second timer instead of starting a second coroutine.
		if (!sliderParked)
		{
			if (chatIconImage != null)
			{
				chatIconImage.sprite = _sprite;
				if (showChatIconCorRunning)
				{
					showChatIconTime = 0f;
				}
				else
				{
					showChatIconCor = StartCoroutine(ShowChatIcon());
				}
			}
		}
	}

	private void ParkSlider()
	{
		myTransform.position = new Vector3(-5000f, -5000f, 0f) + healthBarOffset;
		if (textTransform != null)
		{
			textTransform.position = new Vector3(-5000f, -5000f, 0f) + nameOffset;
		}
		sliderParked = true;
	}

	public override void UpdateProps(bool _isPlayer, bool _isAlly, bool _myActor)
	{
		// Only the ally or enemy colour is chosen here; teamColor is applied in Initialize alone.
		sliderImage.color = ((!_isAlly) ? enemyColor : allyColor);
		// The bar is permanent only for an ally that is a player or my actor. For example, a
		// non-player ally that is not my actor gets a 2-second timed bar.
		if (!_isAlly || (!_isPlayer && !_myActor))
		{
			maxLifeTime = 2f;
		}
		else
		{
			maxLifeTime = 0f;
		}
		if (maxLifeTime > 0f)
		{
			DisableHealthSlider();
			return;
		}
		// A permanent bar is shown as Initialize shows it, with no timed fade to hide it.
		if (showCor != null)
		{
			StopCoroutine(showCor);
		}
		SetShown();
		canvasGroup.alpha = maxAlpha;
		showCorRunning = true;
		if (!followCorRunning)
		{
			followOwnerCor = StartCoroutine(FollowOwner());
		}
	}

	private void SetShown()
	{
		myTransform.gameObject.SetActive(true);
		if (textTransform != null)
		{
			textTransform.gameObject.SetActive(true);
		}
	}

	private void OnEnable()
	{
		// After DisableHealthSlider deactivates the object, SetShown reactivating it lands here
		// and restarts tracking. The initialized check keeps tracking from starting before
		// Initialize has set the owner.
		if (!followCorRunning && initialized)
		{
			followOwnerCor = StartCoroutine(FollowOwner());
		}
	}

	public override void SetValue(bool show, float health, float maxHealth)
	{
		base.SetValue(show, health, maxHealth);
		// Permanent bars (maxLifeTime 0) ignore this. Timed bars are reshown, and a bar that is
		// already showing is kept up by resetting lifeTime and alpha.
		if (show && maxLifeTime > 0f)
		{
			if (!myTransform.gameObject.activeSelf)
			{
				SetShown();
			}
			if (!showCorRunning)
			{
				showCor = StartCoroutine(Show());
			}
			else
			{
				canvasGroup.alpha = 1f;
				lifeTime = 0f;
			}
		}
	}

	public override void SetInvisible(bool invisible)
	{
		if (invisible)
		{
			// maxAlpha is the starting alpha of the next Show. Permanent bars change alpha
			// immediately instead.
			maxAlpha = 0f;
			if (maxLifeTime == 0f)
			{
				canvasGroup.alpha = 0f;
			}
		}
		else
		{
			maxAlpha = 1f;
			if (maxLifeTime == 0f)
			{
				canvasGroup.alpha = 1f;
			}
		}
		if (nameText != null)
		{
			nameText.enabled = !invisible;
		}
	}

	private IEnumerator ShowChatIcon()
	{
		showChatIconCorRunning = true;
		chatIconImage.enabled = true;
		showChatIconTime = 0f;
		Color color = chatIconImage.color;
		color.a = 1f;
		// The icon stays for 3 seconds and fades linearly over the last 0.2. For example, at 2.9 s
		// the alpha is 0.1 / 0.2 = 0.5.
		float showTime = 3f;
		float fadeTime = 0.2f;
		while (showChatIconTime < showTime)
		{
			if (showChatIconTime > showTime - fadeTime)
			{
				color.a = (showTime - showChatIconTime) / fadeTime;
			}
			else
			{
				color.a = 1f;
			}
			chatIconImage.color = color;
			showChatIconTime += Time.deltaTime;
			yield return null;
		}
		showChatIconCorRunning = false;
		chatIconImage.enabled = false;
	}

	private IEnumerator Show()
	{
		showCorRunning = true;
		lifeTime = 0f;
		// With maxLifeTime 2, fadeTime is 0.667 and stayTime is 1.333. At lifeTime 1.667 the alpha
		// is maxAlpha − 0.333 / 0.667, which is maxAlpha − 0.5.
		fadeTime = maxLifeTime / 3f;
		stayTime = maxLifeTime - fadeTime;
		canvasGroup.alpha = maxAlpha;
		yield return null;
		yield return null;
		while (lifeTime < maxLifeTime)
		{
			lifeTime += Time.deltaTime;
			if (lifeTime > maxLifeTime - fadeTime)
			{
				canvasGroup.alpha = maxAlpha - (lifeTime - stayTime) / fadeTime;
			}
			yield return null;
		}
		showCorRunning = false;
		DisableHealthSlider();
	}

	private IEnumerator FollowOwner()
	{
		followCorRunning = true;
		while (true)
		{
			if (showCorRunning)
			{
				worldPos = ownerTransform.position;
				screenPos = mainCamera.WorldToScreenPoint(worldPos);
				directionToTarget = worldPos - cameraTransform.position;
				// The dot product rejects points behind the camera, which WorldToScreenPoint would
				// otherwise project onto the screen. The borders allow margins past the screen.
				// For example, on a 1080-pixel-tall screen y must lie between about −130 and 1296.
				if (Vector3.Dot(cameraTransform.forward, directionToTarget) > 0f && screenPos.x < screenRightBorder && screenPos.x > screenLeftBorder && screenPos.y < screenBottomBorder && screenPos.y > screenTopBorder)
				{
					sliderParked = false;
					myTransform.position = screenPos + healthBarOffset;
					if (textTransform != null)
					{
						textTransform.position = screenPos + nameOffset;
					}
				}
				else if (!sliderParked)
				{
					ParkSlider();
				}
			}
			yield return null;
		}
	}

	public override void DisableHealthSlider()
	{
		base.DisableHealthSlider();
		// StopAllCoroutines leaves the flags set, so they are cleared here. Otherwise SetValue and
		// OnEnable would think Show or FollowOwner were still running.
		StopAllCoroutines();
		followCorRunning = false;
		showCorRunning = false;
		myTransform.gameObject.SetActive(false);
		if (nameText != null)
		{
			textTransform.gameObject.SetActive(false);
		}
		showChatIconCorRunning = false;
		if (chatIconImage != null)
		{
			chatIconImage.enabled = false;
		}
		ParkSlider();
	}

	public override void DestroyHealthSlider()
	{
		base.DestroyHealthSlider();
		if (followOwnerCor != null || showCor != null || showChatIconCor != null)
		{
			StopAllCoroutines();
		}
		if (textTransform != null)
		{
			// The label was moved to another canvas, so it is put back under the bar for
			// Destroy(gameObject) to remove it too.
			textTransform.SetParent(myTransform);
		}
		UnityEngine.Object.Destroy(gameObject);
	}

	protected override void FindComponents()
	{
		base.FindComponents();
		myTransform = transform;
		canvasGroup = GetComponent<CanvasGroup>();
		float height = Screen.height;
		// Offsets scale with screen height. At 1080 pixels the bar sits 90 px and the name 94.5 px
		// above the owner's screen point.
		healthBarOffset = new Vector3(0f, height / 12f * baseHealthBarOffset, 0f);
		nameOffset = new Vector3(0f, height / 12f * baseNameOffset, 0f);
		screenLeftBorder = (0f - Screen.width) / 8.3f;
		screenRightBorder = Screen.width * 1.2f;
		screenTopBorder = (0f - Screen.height) / 8.3f;
		screenBottomBorder = Screen.height * 1.2f;
	}
}
