/*
 * Lets a pointer drag turn a target around its Y axis and eases it back to a rest angle when
 * released. A press records the starting x and pauses the return. Each drag frame lerps toward an
 * angle scaled from the horizontal travel, and release resumes Update's return toward
 * originRotAngle.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
	public class ObjectTouchRotator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		public Transform targetItem;
		public float rotationRate; //How fast the target item rotates	

		private bool touchSupported;
		private float startX;
		private float delta; 
		private bool isRotating;
		private float originRotAngle;
		private float screenWidth;

		private void OnEnable()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				touchSupported = true;
			}

			isRotating = true;
			screenWidth = Screen.width;
		}

		private void Update()
		{
			if (targetItem == null)
			{
				return;
			}
			
			if(isRotating)
			{
				// Compares the quaternion's y component, not an angle in degrees, with
				// originRotAngle.
				if(Mathf.Abs(targetItem.localRotation.y - originRotAngle) > 0.01f)
				{
					targetItem.localRotation = Quaternion.Lerp(targetItem.localRotation, Quaternion.Euler(0, originRotAngle, 0), Time.deltaTime * rotationRate);
				}
			}
		}


		public void OnDrag(PointerEventData data)
		{
			delta = startX - data.position.x;

			// Example: dragging 540 px left on a 1080 px screen gives 0.5 * 300 = 150 degrees.
			delta = (delta / screenWidth) * 300.0f;

			targetItem.localRotation = Quaternion.Lerp(targetItem.localRotation, Quaternion.Euler(0, delta, 0), Time.deltaTime * rotationRate);

		}


		private bool InRistrictedArea(Vector3 tapPos)
		{
			if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
			{
				return true;
			}
			else
			{
				return false;
			}
		}


		public void OnPointerDown(PointerEventData data)
		{
			isRotating = false;

			// Touch platforms read the event's position; other platforms read the mouse directly.
			if (touchSupported)
			{
				startX = data.position.x;
			}
			else
			{
				startX = Input.mousePosition.x;
			}
		}

		public void OnPointerUp(PointerEventData data)
		{
			isRotating = true;

		}
	}
}
