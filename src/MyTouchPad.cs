using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using UnityStandardAssets.CrossPlatformInput;

// Joystick is touchpad now!
[RequireComponent(typeof(Image))]
public class MyTouchPad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public enum AxisOption
    {
        Both, // Use both
        OnlyHorizontal, // Only horizontal
        OnlyVertical // Only vertical
    }

    public RectTransform fireButtonArea;
    public ButtonsListener buttonListener;
    public AxisOption axesToUse = AxisOption.Both; // The options for the axes that the still will use
    public string horizontalAxisName = "Horizontal"; // The name given to the horizontal axis for the cross platform input
    public string verticalAxisName = "Vertical"; // The name given to the vertical axis for the cross platform input

    public float Xsensitivity = 1f;
    public float Ysensitivity = 1f;




    private Vector3 m_StartPos;
    private Vector2 pointerDelta;
    bool touchSupported = false;

    private Vector2 m_PreviousDelta; // The Previous Joystick board position
    private Vector3 m_JoytickOutput; // The final output from the joystick

    private bool m_UseX; // Toggle for using the x axis
    private bool m_UseY; // Toggle for using the Y axis
    CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis; // Reference to the joystick in the cross platform input
    CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis; // Reference to the joystick in the cross platform input



    public static bool touched;
    private Vector2 m_PreviousTouchPos; // Stored Pointer Values from the Last Frame
    private Vector2 m_Center; // This is center of our sprites

    private Image m_Image;
    Vector2 m_PreviousMouse;

    private Vector2 prevAxisValue;
    private Vector2 axisValue;
    private float touchPadWidth;
    private float touchPadHeight;
    private float horizontalContolCoeff;
    private float verticalControlCoeff;

    void OnEnable()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            touchSupported = true;
        }


        CreateVirtualAxes();
        // The pad spans half the screen width, so a full-width swipe equals 360 and a full-height
        // swipe equals 180; on a 1920 px wide screen, 96 px gives 36.
        touchPadWidth = Screen.width / 2f;
        touchPadHeight = Screen.height;
        horizontalContolCoeff = 360f / touchPadWidth;
        verticalControlCoeff = 180f / touchPadHeight;
        // prevAxisValue was just reset, so this publishes zero and clears the look offset each
        // time the pad is enabled.
        UpdateVirtualAxes(Vector2.zero);
    }

    void Start()
    {
        m_Image = GetComponent<Image>();
        m_Center = m_Image.transform.position;

    }

    public void CreateVirtualAxes()
    {
        // set axes to use
        m_UseX = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyHorizontal);
        m_UseY = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyVertical);

        // create new axes based on axes to use
        if (m_UseX)
        {
            if (CrossPlatformInputManager.AxisExists(horizontalAxisName))
            {
                CrossPlatformInputManager.UnRegisterVirtualAxis(horizontalAxisName);
            }
            m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
        }
        if (m_UseY)
        {
            if (CrossPlatformInputManager.AxisExists(verticalAxisName))
            {
                CrossPlatformInputManager.UnRegisterVirtualAxis(verticalAxisName);
            }
            m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
        }

        prevAxisValue = Vector2.zero;
    }

    public void OnPointerDown(PointerEventData data)
    {
        if (touchSupported)
        {
            m_Center = data.position;
        }
        else
        {
            m_Center = Input.mousePosition;
        }

        // The fire hit test uses the event's position even when m_Center comes from the mouse.
        if (RectTransformUtility.RectangleContainsScreenPoint(fireButtonArea, data.position, data.pressEventCamera))
        {
            buttonListener.PlayerWeaponFireAuto(true);
        }
        touched = true;
    }


    public void OnDrag(PointerEventData data)
    {
        pointerDelta = new Vector2(data.position.x - m_Center.x, data.position.y - m_Center.y);
        pointerDelta.x = pointerDelta.x * Xsensitivity * horizontalContolCoeff;
        pointerDelta.y = pointerDelta.y * Ysensitivity * verticalControlCoeff;

        UpdateVirtualAxes(pointerDelta);
    }

    private void UpdateVirtualAxes(Vector2 newValue)
    {
        // The axis holds an absolute angle-like total rather than a rate; it is never wrapped, so
        // it can grow past 360.
        axisValue = prevAxisValue + newValue;
        if (m_UseX)
        {
            m_HorizontalVirtualAxis.Update(axisValue.x);
         }
        if (m_UseY)
        {
            m_VerticalVirtualAxis.Update(axisValue.y);
        }
    }


    public void OnPointerUp(PointerEventData data)
    {
        // The drag total is stored as the new base, so the next gesture continues from here.
        prevAxisValue = axisValue;
        // Auto fire is always stopped on release, even when the press did not start it.
        buttonListener.PlayerWeaponFireAuto(false);
        touched = false;
    }
}
