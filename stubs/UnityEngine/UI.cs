// Stand-in for the Unity engine (not Unity's code): the UI components that the scripts use, UnityEvent
// with the scene's persistent calls kept apart from run-time listeners, and the event system.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}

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
		public float fillAmount = 1f;
	}

	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
	}

	public class Selectable : Behaviour, IPointerDownHandler
	{
		public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
		public Transition transition = Transition.ColorTint;
		// Whether it shows as selected: a pointer down selects it, OnDeselect clears it.
		public bool hasSelection { get; private set; }

		public virtual void OnPointerDown(PointerEventData p_eventData) { hasSelection = true; }
		public virtual void OnDeselect(BaseEventData p_eventData) { hasSelection = false; }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		internal List<UnityAction> m_persistentCalls = new List<UnityAction>();
		internal List<UnityAction> m_runtimeCalls = new List<UnityAction>();

		// Removes only the listeners added at run time; the scene's calls stay.
		public void RemoveAllListeners() { m_runtimeCalls.Clear(); }

		// A clone's persistent calls point at the clones of their targets.
		internal UnityEventBase CloneFor(Dictionary<Object, Object> p_map)
		{
			var clone = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (UnityAction call in m_persistentCalls)
				clone.m_persistentCalls.Add(call.Target is Object target && p_map.TryGetValue(target, out Object mapped)
					? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), mapped, call.Method) : call);
			return clone;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		// What the inspector sets: a call that the scene keeps.
		public void AddPersistentListener(UnityAction p_call) { m_persistentCalls.Add(p_call); }
		public void AddListener(UnityAction p_call) { m_runtimeCalls.Add(p_call); }
		public void RemoveListener(UnityAction p_call) { m_runtimeCalls.Remove(p_call); }

		public void Invoke()
		{
			foreach (UnityAction call in m_persistentCalls.ToArray()) call();
			foreach (UnityAction call in m_runtimeCalls.ToArray()) call();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData p_eventData); }

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }
		void OnEnable() { current = this; }
	}

	public class BaseEventData
	{
		/// <summary>
		/// The event system is dropped in this stub; Unity's BaseEventData keeps it.
		/// </summary>
		public BaseEventData(EventSystem p_eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 delta;
		public PointerEventData(EventSystem p_eventSystem) : base(p_eventSystem) { }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T>(T p_handler, BaseEventData p_eventData);

		public static EventFunction<IPointerDownHandler> pointerDownHandler
		{
			get { return (handler, eventData) => handler.OnPointerDown((PointerEventData)eventData); }
		}

		public static bool Execute<T>(GameObject p_target, BaseEventData p_eventData, EventFunction<T> p_function) where T : IEventSystemHandler
		{
			bool handled = false;
			foreach (Component component in p_target.m_components.ToArray())
				if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
				{
					// An exception from a handler leaves Execute here and skips the remaining
					// components; Unity's ExecuteEvents.Execute catches it, logs it with
					// Debug.LogException and goes on.
					p_function(handler, p_eventData);
					handled = true;
				}
			return handled;
		}
	}
}
