/*
 * An on-screen stick that moves its own transform toward the pointer, within MovementRange of its
 * resting position, and publishes the offset as one or two CrossPlatformInputManager virtual axes.
 * Axes are registered in OnEnable according to axesToUse and removed in OnDisable. Drag and press
 * move the transform first and then pass its position to UpdateVirtualAxes, which divides the
 * offset from rest by MovementRange, so full deflection reads as about plus or minus 1. On release
 * the stick returns to rest and the axes read 0.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler 
    {
        public enum AxisOption
        {
            Both, // Use both
            OnlyHorizontal, // Only horizontal
            OnlyVertical // Only vertical
        }

        /// <summary>
        /// Limit in screen units, because it is compared directly with pointer positions.
        /// </summary>
        public int MovementRange = 100; 
		public AxisOption axesToUse = AxisOption.Both; // The options for the axes that the still will use
		public string horizontalAxisName = "Horizontal"; // The name given to the horizontal axis for the cross platform input
		public string verticalAxisName = "Vertical"; // The name given to the vertical axis for the cross platform input

        Transform myTransform;


        bool touchSupported = false;


        Vector3 m_StartPos;
        bool m_UseX; // Toggle for using the x axis
        bool m_UseY; // Toggle for using the Y axis
        CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis; // Reference to the joystick in the cross platform input
        CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis; // Reference to the joystick in the cross platform input


        /// <summary>
        /// Gives the normalised offset on the x/z plane. Because delta.x holds rest minus position,
        /// negating it makes rightward positive, the same as the horizontal axis.
        /// </summary>
        public Vector3 JoyPosition
        {
            get { return new Vector3(-delta.x, 0, delta.y); }
        }


        //Position of finger
        Vector3 fingerPosition;
        //Distance from staring point
        float dist; 
        float distTest;
        //normolized directional vector
        Vector3 dirVector;
        /// <summary>
        /// The per-axis offset is truncated to whole units here.
        /// </summary>
        int deltaInt;
        //joystick offset coordinates
        Vector3 delta;

        Touch[] taps;

        void Awake()
        {
            myTransform = GetComponent<Transform>();
            // The rest position is read here and again in Start; after Start, later code uses
            // Start's value.
            m_StartPos = myTransform.position;
        }


        void OnEnable()
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                touchSupported = true;
            }
            // Made again on each enable, since OnDisable removes them.
            CreateVirtualAxes();
        }


        void Start()
        {
            m_StartPos = myTransform.position;
        }


        /// <summary>
        /// Example: rest at (200,150), MovementRange 100, stick at (250,150). Then delta = (-50,0),
        /// divided by 100 gives (-0.5,0), and the horizontal axis receives 0.5. The y component is
        /// flipped so that upward reads positive.
        /// </summary>
        void UpdateVirtualAxes(Vector3 value)
        {
            delta = m_StartPos - value;
            delta.y = -delta.y;
            delta /= MovementRange;
            if (m_UseX)
            {
                m_HorizontalVirtualAxis.Update(-delta.x);
            }

            if (m_UseY)
            {
                m_VerticalVirtualAxis.Update(delta.y);
            }
        }


        /// <summary>
        /// m_UseX and m_UseY set here also gate UpdateVirtualAxes and OnDisable, so an axis that
        /// was not created is never updated or removed.
        /// </summary>
        void CreateVirtualAxes()
        {
            // set axes to use
            m_UseX = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyHorizontal);
            m_UseY = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyVertical);

            // create new axes based on axes to use
            if (m_UseX)
            {
                m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
                CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
            }
            if (m_UseY)
            {
                m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
                CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
            }
        }


        public void OnDrag(PointerEventData data)
        {
            // An axis not in use keeps 0 in the offset built below.
            Vector3 newPos = Vector3.zero;

            if (m_UseX)
            {
                // Each component is clamped to a square of side twice MovementRange; the distance
                // check below then limits the result to a circle.
                deltaInt = (int)(data.position.x - m_StartPos.x);
                deltaInt = Mathf.Clamp(deltaInt, -MovementRange, MovementRange);
                newPos.x = deltaInt;
            }

            if (m_UseY)
            {
                deltaInt = (int)(data.position.y - m_StartPos.y);
                deltaInt = Mathf.Clamp(deltaInt, -MovementRange, MovementRange);
                newPos.y = deltaInt;
            }



            fingerPosition = new Vector3(data.position.x, data.position.y, 0);
            // Example with range 100: a finger offset of (80,80) is about 113 away, so the stick
            // goes to (70.7,70.7) from rest. An offset of (30,40) is 50 away and is used as it is.
            dist = Vector3.Distance(m_StartPos, fingerPosition);

            //restrict player from navigation outside of joy range area
            if (dist > MovementRange)
            {
                dirVector = fingerPosition - m_StartPos;
                dirVector.Normalize();
                newPos = dirVector * MovementRange + m_StartPos;
            }
            else
            {
                newPos = m_StartPos + newPos;
            }
            myTransform.position = new Vector3(newPos.x, newPos.y, newPos.z);



            UpdateVirtualAxes(myTransform.position);


        }


        /// <summary>
        /// The comparison is strict, so a tap exactly MovementRange away counts as outside.
        /// </summary>
        bool InRistrictedArea(Vector3 tapPos)
        {
            distTest = Vector3.Distance(m_StartPos, tapPos);
            if (distTest < MovementRange)
            {
                return true;
            }


            return false;

        }

        public void OnPointerDown(PointerEventData data)
        {
            if (touchSupported)
            {
                // On touch devices this reads the last entry of Input.touches, not the event data;
                // with no touches nothing happens.
                taps = Input.touches;
                if (taps.Length > 0)
                {
                    int lastT = taps.Length - 1;
                    Touch t = taps[lastT];

                    Vector3 tapped = new Vector3(t.position.x, t.position.y, 0);

                    if (InRistrictedArea(tapped))
                    {
                        // A beginning or stationary touch moves the stick to it, and an ended
                        // touch sends it back to rest.
                        if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Stationary)
                        {
                            Vector3 dist = new Vector3(t.position.x - m_StartPos.x, t.position.y - m_StartPos.y);
                            myTransform.position = Vector3.ClampMagnitude(dist, MovementRange) + m_StartPos;
                            UpdateVirtualAxes(myTransform.position);
                        }

                        if (t.phase == TouchPhase.Ended)
                        {
                            myTransform.position = m_StartPos;
                            UpdateVirtualAxes(m_StartPos);
                        }
                    }

                }

            }
            else
            {
                // The mouse path acts only in the frame the button went down or up.
                if (Input.GetMouseButtonDown(0))
                {
                    Vector2 mousePoint = Input.mousePosition;

                    if (InRistrictedArea(mousePoint))
                    {
                        Vector3 dist = new Vector3(mousePoint.x - m_StartPos.x, mousePoint.y - m_StartPos.y);
                        myTransform.position = Vector3.ClampMagnitude(dist, MovementRange) + m_StartPos;
                        UpdateVirtualAxes(myTransform.position);
                    }
                }

                if (Input.GetMouseButtonUp(0))
                {
                    myTransform.position = m_StartPos;
                    UpdateVirtualAxes(m_StartPos);
                }
            }

        }


        /// <summary>
        /// Every release recentres the stick, so both axes read 0 afterwards.
        /// </summary>
        public void OnPointerUp(PointerEventData data)
        {
            myTransform.position = m_StartPos;
            UpdateVirtualAxes(m_StartPos);

        }


        /// <summary>
        /// Removes the axes that OnEnable made.
        /// </summary>
        void OnDisable()
        {
            // remove the joysticks from the cross platform input
            if (m_UseX)
            {
                // Uses the flags from the last CreateVirtualAxes, so changing axesToUse while
                // enabled does not change which axes are removed.
                m_HorizontalVirtualAxis.Remove();
            }
            if (m_UseY)
            {
                m_VerticalVirtualAxis.Remove();
            }
        }
    }

}
