using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Floating or fixed joystick: when floating, it appears where the touch lands; when fixed, it
/// accepts only touches inside the ring around staticJoystickPositionTr.
/// </summary>
public class JoystickAdvanced : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public RectTransform joystickImageTransform;
    public RectTransform joystickBorderTransform;
    public RectTransform staticJoystickPositionTr;
    public Canvas canvas;

    private Image joystickImage;
    private GameObject joystickBorderGo;

    private Vector3 m_StartPos;
    private Vector2 joyPosV2;
    Vector2 pointerDelta;
    bool touchSupported = false;

    private Vector2 direction;

    private Vector3 m_JoytickOutput; // The final output from the joystick

    CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis; // Reference to the joystick in the cross platform input
    CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis; // Reference to the joystick in the cross platform input

    public string horizontalAxisName = "h"; // The name given to the horizontal axis for the cross platform input
    public string verticalAxisName = "v"; // The name given to the vertical axis for the cross platform input

    // input sensitivity is always set to maximum (Xsensitivity and Ysensitivity can be changed through Unity Editor)
    public float Xsensitivity = 1f;
    public float Ysensitivity = 1f;

    public static bool touched;
    private Vector2 m_PreviousTouchPos; // Stored Pointer Values from the Last Frame
    private Vector2 m_Center; // This is center of our sprites
    private Vector2 startPos;

    private Image m_Image;
    private Vector2 m_PreviousMouse;

    private Vector2 prevAxisValue;
    private float joystickMoveRadius;
    private float touchPadHeight;
    private bool staticJoystick;
    private bool correctJoystickStart;

    void Start()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            touchSupported = true;
        }

        
        joystickImage = joystickImageTransform.GetComponent<Image>();
        joystickBorderGo = joystickBorderTransform.gameObject;

        // The ring size is read after a frame, once layout and canvas scale have settled.
        StartCoroutine(GetRectWifth());
    }

    public IEnumerator GetRectWifth()
    {
        yield return new WaitForEndOfFrame();
        // Radius is in screen pixels; a 200-unit-wide border at scale factor 1.5 gives 150.
        joystickMoveRadius = ((joystickBorderTransform.rect.width*canvas.scaleFactor)/2);
        SetStaticJoystick(SettingsManager.enableStaticJoystick);
        // Added after the first read, so the stored setting is applied before any change event
        // arrives.
        SettingsManager.OnStaticJoystickSettingsChange += SetStaticJoystick;
    }

    void OnEnable()
    {
        CreateVirtualAxes();

        // Enabled again after Start: the setting is shown and followed again, as GetRectWifth
        // first did.
        if (joystickImage != null)
        {
            SetStaticJoystick(SettingsManager.enableStaticJoystick);
            SettingsManager.OnStaticJoystickSettingsChange += SetStaticJoystick;
        }
    }

    public void SetStaticJoystick(bool _static)
    {
        if (gameObject == null)
        {
            return;
        }
        staticJoystick = _static;

        if (staticJoystick)
        {
            joystickBorderGo.SetActive(true);
            joystickImage.enabled = true;
            joystickImageTransform.position = staticJoystickPositionTr.position;
            joystickBorderTransform.position = staticJoystickPositionTr.position;

        }
        else
        {
            joystickBorderGo.SetActive(false);
            joystickImage.enabled = false;
        }
    }

    void CreateVirtualAxes()
    {
        // create new axes based on axes to use
        if (CrossPlatformInputManager.AxisExists(horizontalAxisName))
        {
            CrossPlatformInputManager.UnRegisterVirtualAxis(horizontalAxisName);
        }
        m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
        CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
        if (CrossPlatformInputManager.AxisExists(verticalAxisName))
        {
            CrossPlatformInputManager.UnRegisterVirtualAxis(verticalAxisName);
        }
        m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
        CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
    }

    public void OnPointerDown(PointerEventData data)
    {
        touched = true;
        if (staticJoystick)
        {
            m_Center = staticJoystickPositionTr.position;

            if (touchSupported)
            {
                startPos = data.position;
            }
            else
            {
                startPos = Input.mousePosition;
            }

            // Touches that start outside the ring are ignored for the whole gesture via
            // correctJoystickStart.
            if ((m_Center - startPos).magnitude < joystickMoveRadius)
            {
                correctJoystickStart = true;
                joystickImageTransform.position = startPos;
                pointerDelta = new Vector2(data.position.x - m_Center.x, data.position.y - m_Center.y);

                // Normalized times magnitude is just pointerDelta divided by radius, so the axis
                // output is not clamped and passes 1 beyond the ring.
                direction = (pointerDelta.normalized) * pointerDelta.magnitude / (joystickMoveRadius);


                UpdateVirtualAxes(direction);
            }
            else
            {
                correctJoystickStart = false;
            }

        }
        else
        {

            if (touchSupported)
            {
                m_Center = data.position;
            }
            else
            {
                m_Center = Input.mousePosition;
            }

            joystickImage.enabled = true;
            joystickBorderGo.SetActive(true);
            joystickImageTransform.position = m_Center;
            joystickBorderTransform.position = m_Center;

        }
    }

    public void OnDrag(PointerEventData data)
    {
        if (staticJoystick && !correctJoystickStart)
        {
            return;
        }
        pointerDelta = new Vector2(data.position.x - m_Center.x, data.position.y - m_Center.y);

        // The knob and the axes are clamped to the ring, so full deflection gives 1.
        if (pointerDelta.magnitude > joystickMoveRadius)
        {
            pointerDelta = pointerDelta.normalized * joystickMoveRadius;
        }

        direction = (pointerDelta.normalized) * pointerDelta.magnitude / (joystickMoveRadius);


        UpdateVirtualAxes(direction);

        joyPosV2 = m_Center + pointerDelta;
        joystickImageTransform.position = new Vector3(joyPosV2.x, joyPosV2.y, 0);


    }

    private void UpdateVirtualAxes(Vector2 newValue)
    {
        m_HorizontalVirtualAxis.Update(newValue.x);
        m_VerticalVirtualAxis.Update(newValue.y);
    }

    public void OnPointerUp(PointerEventData data)
    {
        // Axes are zeroed at once on release so movement never continues after the finger lifts.
        m_HorizontalVirtualAxis.Update(0);
        m_VerticalVirtualAxis.Update(0);
        touched = false;
        correctJoystickStart = false;
        if (!staticJoystick)
        {
            joystickImage.enabled = false;
            joystickBorderGo.SetActive(false);
        }
        else
        {
            joystickImageTransform.position = staticJoystickPositionTr.position;
        }


    }

    void OnDisable()
    {
        // A finger still down lets go.
        UpdateVirtualAxes(Vector2.zero);
        touched = false;
        joystickImage.enabled = false;
        joystickBorderGo.SetActive(false);
        correctJoystickStart = false;
        if (!staticJoystick)
        {
            joystickImage.enabled = false;
            joystickBorderGo.SetActive(false);
        }

        // Pairs with the subscription in GetRectWifth or OnEnable; if that coroutine has not
        // finished, the removal does nothing and the later add stays active.
        SettingsManager.OnStaticJoystickSettingsChange -= SetStaticJoystick;
    }
}
