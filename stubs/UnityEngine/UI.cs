// Stand-in for Unity's engine (not the real engine): the UI pieces the scripts use - Text, Image,
// Button, ScrollRect, InputField - with UnityEvent/UnityAction and the pointer-click event path.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public void SetNativeSize() { }
	}

	public class Button : Behaviour, IPointerClickHandler
	{
		public UnityEvent onClick = new UnityEvent();
		/// <summary>Invokes onClick when the button's object is active and the button enabled.</summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled) onClick.Invoke();
		}
	}

	public class ScrollRect : Behaviour
	{
		public Transform content;
	}

	public class InputField : Behaviour
	{
		public string text = "";
		public void ActivateInputField() { }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveListener(UnityAction call) => calls.Remove(call);
		public void Invoke()
		{
			foreach (var call in calls.ToArray()) call();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public class EventSystem : Behaviour
	{
		public static EventSystem current;
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler =
			(handler, data) => handler.OnPointerClick((PointerEventData)data);

		/// <summary>Calls the functor on every handler component of the target (not its children).</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			bool handled = false;
			foreach (var c in target.components.ToArray())
				if (c is T h) { functor(h, eventData); handled = true; }
			return handled;
		}
	}
}
