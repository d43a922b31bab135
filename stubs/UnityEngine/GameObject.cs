// Stand-in for the Unity engine (not Unity's code): GameObject, Component, Behaviour and
// MonoBehaviour with the lifecycle messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy),
// SendMessage and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_all = new List<GameObject>();
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		/// <summary>
		/// This stub accepts any string as a tag, whereas Unity throws when the tag is not defined
		/// in the project.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// This stub accepts any int as a layer; Unity accepts only 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string p_name, params Type[] p_components)
		{
			name = p_name;
			var transform = Array.IndexOf(p_components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			transform.m_gameObject = this;
			m_components.Add(transform);
			s_all.Add(this);
			foreach (Type type in p_components)
				if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return !m_destroyed && m_activeSelf && (transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool p_value)
		{
			if (m_activeSelf == p_value) return;
			bool wasActive = activeInHierarchy;
			m_activeSelf = p_value;
			if (wasActive != activeInHierarchy) OnHierarchyActiveChanged(!wasActive);
		}

		// Wakes or puts to sleep this object and those below it whose state followed it.
		internal void OnHierarchyActiveChanged(bool p_active)
		{
			foreach (Component component in m_components.ToArray())
			{
				if (activeInHierarchy != p_active) return;
				if (component.gameObject == this) component.OnObjectActiveChanged(p_active);
			}
			foreach (Transform child in transform.m_children.ToArray())
				if (child.gameObject.m_activeSelf && child.m_parent == transform && activeInHierarchy == p_active)
					child.gameObject.OnHierarchyActiveChanged(p_active);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type p_type)
		{
			var component = (Component)Activator.CreateInstance(p_type, true);
			component.m_gameObject = this;
			m_components.Add(component);
			if (activeInHierarchy) component.OnObjectActiveChanged(true);
			return component;
		}

		internal void RemoveComponent(Component p_component)
		{
			if (activeInHierarchy) p_component.OnObjectActiveChanged(false);
			p_component.OnDestroyed();
			m_components.Remove(p_component);
			p_component.m_destroyed = true;
		}

		internal void DestroyHierarchy()
		{
			if (transform.m_parent != null) transform.m_parent.m_children.Remove(transform);
			transform.m_parent = null;
			DestroyRecursive();
		}

		void DestroyRecursive()
		{
			if (activeInHierarchy) OnHierarchyActiveChanged(false);
			foreach (Component component in m_components.ToArray())
			{
				component.OnDestroyed();
				component.m_destroyed = true;
			}
			m_destroyed = true;
			s_all.Remove(this);
			foreach (Transform child in transform.m_children.ToArray()) child.gameObject.DestroyRecursive();
		}

		public T GetComponent<T>()
		{
			foreach (Component component in m_components)
				if (component is T found) return found;
			return default(T);
		}

		public Component GetComponent(Type p_type)
		{
			foreach (Component component in m_components)
				if (p_type.IsInstanceOfType(component)) return component;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (Component component in m_components)
				if (component is T match) found.Add(match);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool p_includeInactive)
		{
			var found = new List<T>();
			if (p_includeInactive || activeInHierarchy) Collect(found, p_includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> p_found, bool p_includeInactive)
		{
			p_found.AddRange(GetComponents<T>());
			foreach (Transform child in transform.m_children)
				if (p_includeInactive || child.gameObject.m_activeSelf) child.gameObject.Collect(p_found, p_includeInactive);
		}

		public static GameObject Find(string p_name)
		{
			// The name is matched whole, so a name containing '/' is not read as a path, unlike
			// Unity's Find, which walks the hierarchy in that case.
			foreach (GameObject gameObject in s_all)
				if (gameObject.name == p_name && gameObject.activeInHierarchy) return gameObject;
			return null;
		}

		public void SendMessage(string p_methodName) { SendMessage(p_methodName, null); }
		public void SendMessage(string p_methodName, object p_value)
		{
			bool received = false;
			foreach (Component component in m_components.ToArray())
				if (component is MonoBehaviour behaviour)
					received |= behaviour.Call(p_methodName, p_value);
			if (!received) Debug.LogError("SendMessage " + p_methodName + " has no receiver on " + name);
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type p_type) { return m_gameObject.GetComponent(p_type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool p_includeInactive) { return m_gameObject.GetComponentsInChildren<T>(p_includeInactive); }
		public void SendMessage(string p_methodName, object p_value) { m_gameObject.SendMessage(p_methodName, p_value); }

		internal virtual void OnObjectActiveChanged(bool p_active) { }
		internal virtual void OnDestroyed() { }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy) OnEnabledChanged(value);
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
		internal virtual void OnEnabledChanged(bool p_enabled) { }
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		internal bool m_awoken;
		internal bool m_started;
		bool m_onEnableCalled;

		internal static MethodInfo FindMethod(Type p_type, string p_name)
		{
			var key = new KeyValuePair<Type, string>(p_type, p_name);
			if (s_methods.TryGetValue(key, out MethodInfo method)) return method;
			for (Type type = p_type; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
				foreach (MethodInfo candidate in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (candidate.Name == p_name && candidate.GetParameters().Length <= 1) { method = candidate; break; }
			return s_methods[key] = method;
		}

		// Calls a message by name, private ones too; logs what it throws, as Unity does.
		internal bool Call(string p_name, object p_argument = null)
		{
			MethodInfo method = FindMethod(GetType(), p_name);
			if (method == null) return false;
			try
			{
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { p_argument });
			}
			catch (TargetInvocationException exception)
			{
				Debug.LogException(exception.InnerException);
			}
			catch (ArgumentException exception)
			{
				Debug.LogException(exception);
			}
			return true;
		}

		internal override void OnObjectActiveChanged(bool p_active)
		{
			if (p_active)
			{
				if (!m_awoken) { m_awoken = true; Call("Awake"); }
				if (enabled && !m_onEnableCalled && gameObject.activeInHierarchy) { m_onEnableCalled = true; Call("OnEnable"); }
			}
			else
			{
				StopAllCoroutines();
				if (m_onEnableCalled) { m_onEnableCalled = false; Call("OnDisable"); }
			}
		}

		internal override void OnEnabledChanged(bool p_enabled)
		{
			if (p_enabled && !m_onEnableCalled) { m_onEnableCalled = true; Call("OnEnable"); }
			else if (!p_enabled && m_onEnableCalled) { m_onEnableCalled = false; Call("OnDisable"); }
		}

		internal override void OnDestroyed()
		{
			StopAllCoroutines();
			if (m_awoken) Call("OnDestroy");
		}

		public Coroutine StartCoroutine(IEnumerator p_routine) { return StartCoroutine(p_routine, null); }
		public Coroutine StartCoroutine(string p_methodName)
		{
			return StartCoroutine((IEnumerator)FindMethod(GetType(), p_methodName).Invoke(this, null), p_methodName);
		}

		Coroutine StartCoroutine(IEnumerator p_routine, string p_methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because " + name + " is inactive");
				return null;
			}
			var coroutine = new Coroutine(this, p_routine, p_methodName);
			PlayerLoop.s_coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(IEnumerator p_routine)
		{
			foreach (Coroutine coroutine in PlayerLoop.s_coroutines)
				if (coroutine.m_owner == this && coroutine.m_routine == p_routine) coroutine.m_stopped = true;
		}

		public void StopCoroutine(string p_methodName)
		{
			foreach (Coroutine coroutine in PlayerLoop.s_coroutines)
				if (coroutine.m_owner == this && coroutine.m_methodName == p_methodName) coroutine.m_stopped = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in PlayerLoop.s_coroutines)
				if (coroutine.m_owner == this) coroutine.m_stopped = true;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float p_seconds) { m_seconds = p_seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal readonly string m_methodName;
		internal bool m_stopped;
		internal int m_steppedFrame;
		internal double m_resumeAt;

		internal Coroutine(MonoBehaviour p_owner, IEnumerator p_routine, string p_methodName)
		{
			m_owner = p_owner;
			m_routine = p_routine;
			m_methodName = p_methodName;
		}

		// Runs the routine to its next yield; yield null waits a frame, WaitForSeconds scaled time.
		internal void Step()
		{
			m_steppedFrame = Time.frameCount;
			bool running;
			try
			{
				running = m_routine.MoveNext();
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
				running = false;
			}
			if (!running) m_stopped = true;
			if (m_stopped) { PlayerLoop.s_coroutines.Remove(this); return; }
			m_resumeAt = m_routine.Current is WaitForSeconds wait ? PlayerLoop.s_time + wait.m_seconds : 0;
		}
	}
}
