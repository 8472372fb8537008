// Stand-in for UnityEngine.UI, EventSystems and Events: controls hold their state and raise their
// events (onClick, onValueChanged, onEndEdit); pointer handlers are called by the host's input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		public abstract void RemoveAllListeners();
		/// <summary>A copy for a copied object, its listeners pointed at the copy's objects.</summary>
		internal abstract UnityEventBase CloneRemapped(Func<Delegate, Delegate> remap);
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public override void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
		internal override UnityEventBase CloneRemapped(Func<Delegate, Delegate> remap)
		{
			var copy = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (UnityAction a in listeners) copy.listeners.Add((UnityAction)remap(a));
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public override void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T0 arg) { foreach (UnityAction<T0> a in listeners.ToList()) a(arg); }
		internal override UnityEventBase CloneRemapped(Func<Delegate, Delegate> remap)
		{
			var copy = (UnityEvent<T0>)Activator.CreateInstance(GetType());
			foreach (UnityAction<T0> a in listeners) copy.listeners.Add((UnityAction<T0>)remap(a));
			return copy;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public int pointerId;
		public Vector2 position;
		public Camera pressEventCamera;
		public PointerEventData(EventSystem eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

	public class EventSystem : UIBehaviour
	{
		/// <summary>
		/// This searches the scene on every read and returns whichever EventSystem it finds; Unity
		/// returns the one set as current.
		/// </summary>
		public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }
		/// <summary>
		/// This is always false, so callers treat every pointer as off the UI; Unity tests the
		/// pointer against UI objects.
		/// </summary>
		public bool IsPointerOverGameObject() { return false; }
	}
}

namespace UnityEngine
{
	public static class RectTransformUtility
	{
		// Screen rect of a UI element: its position with its size, the canvas at scale 1.
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector3 p = rect.position;
			Rect r = rect.rect;
			return new Rect(p.x + r.x, p.y + r.y, r.width, r.height).Contains(screenPoint);
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)gameObject.AddComponent<RectTransform>(); } }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public bool supportRichText = true;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>What a touch on the button does.</summary>
		public void Press() { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool value;
		public bool isOn
		{
			get { return value; }
			set { if (this.value == value) return; this.value = value; onValueChanged.Invoke(value); }
		}
	}

	public class Slider : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public Direction direction;
		public float minValue = 0f, maxValue = 1f;
		public bool wholeNumbers;
		float current;
		public float value
		{
			get { return current; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (current == v) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable] public class OptionData
		{
			public string text;
			public Sprite image;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		public DropdownEvent onValueChanged = new DropdownEvent();
		public Text captionText;
		public List<OptionData> options = new List<OptionData>();
		int current;
		public int value
		{
			get { return current; }
			set
			{
				int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
				if (current == v) return;
				current = v;
				RefreshShownValue();
				onValueChanged.Invoke(v);
			}
		}
		public void AddOptions(List<string> texts) { options.AddRange(texts.Select(t => new OptionData(t))); RefreshShownValue(); }
		public void RefreshShownValue() { if (captionText != null) captionText.text = current < options.Count ? options[current].text : ""; }
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent();
		// The Text that shows what is typed.
		public Text textComponent;
		string current = "";
		public string text
		{
			get { return current; }
			set
			{
				current = value ?? "";
				if (textComponent != null) textComponent.text = current;
			}
		}
		/// <summary>What typing and leaving the field does.</summary>
		public void EndEdit(string typed) { text = typed; onEndEdit.Invoke(current); }
	}

}
