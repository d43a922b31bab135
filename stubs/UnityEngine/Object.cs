// Stand-in for the Unity engine (not Unity's code): Object, its null semantics, Instantiate,
// Destroy and FindObjectOfType, written from how the scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 61 }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Method)]
	public class ContextMenu : Attribute
	{
		public string menuItem;
		public ContextMenu(string p_itemName) { menuItem = p_itemName; }
	}

	public class Object
	{
		static int s_nextId;
		static readonly List<KeyValuePair<Object, double>> s_pendingDestroys = new List<KeyValuePair<Object, double>>();

		string m_name = "";
		internal bool m_destroyed;
		readonly int m_instanceId = ++s_nextId;
		public HideFlags hideFlags;

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public int GetInstanceID() { return m_instanceId; }
		/// <summary>
		/// ToString gives the bare name here; Unity's version adds the type in brackets, as in
		/// "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name; }

		static bool IsNull(Object p_object) { return ReferenceEquals(p_object, null) || p_object.m_destroyed; }
		public static implicit operator bool(Object p_object) { return !IsNull(p_object); }
		public static bool operator ==(Object p_a, Object p_b)
		{
			if (IsNull(p_a) || IsNull(p_b)) return IsNull(p_a) && IsNull(p_b);
			return ReferenceEquals(p_a, p_b);
		}
		public static bool operator !=(Object p_a, Object p_b) { return !(p_a == p_b); }
		public override bool Equals(object p_other) { return ReferenceEquals(this, p_other); }
		public override int GetHashCode() { return m_instanceId; }

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject gameObject in GameObject.s_all.ToArray())
				if (gameObject.activeInHierarchy) found.AddRange(gameObject.GetComponents<T>());
			return found.ToArray();
		}

		// ---- Instantiate: a deep clone of the hierarchy, references inside it pointed at the clones
		public static Object Instantiate(Object p_original) { return Clone(p_original, null); }
		/// <summary>
		/// The rotation argument is ignored in this stub, unlike Unity, which gives the clone that
		/// rotation.
		/// </summary>
		public static Object Instantiate(Object p_original, Vector3 p_position, Quaternion p_rotation) { return Clone(p_original, p_position); }

		static Object Clone(Object p_original, Vector3? p_position)
		{
			GameObject source = p_original as GameObject ?? ((Component)p_original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneHierarchy(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			clone.name = source.name + "(Clone)";
			if (p_position.HasValue) clone.transform.localPosition = p_position.Value;
			if (clone.activeSelf) clone.OnHierarchyActiveChanged(true);
			return map[p_original];
		}

		static GameObject CloneHierarchy(GameObject p_source, Dictionary<Object, Object> p_map)
		{
			var clone = new GameObject(p_source.name, p_source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			clone.tag = p_source.tag;
			clone.layer = p_source.layer;
			clone.m_activeSelf = p_source.activeSelf;
			p_map[p_source] = clone;
			Transform from = p_source.transform, to = clone.transform;
			p_map[from] = to;
			// Only local position, scale and a RectTransform's sizeDelta are copied; Unity's
			// Instantiate also copies rotation and the other RectTransform settings.
			to.localPosition = from.localPosition;
			to.localScale = from.localScale;
			if (from is RectTransform rect) ((RectTransform)to).sizeDelta = rect.sizeDelta;
			for (int i = 1; i < p_source.m_components.Count; i++)
			{
				var component = (Component)Activator.CreateInstance(p_source.m_components[i].GetType(), true);
				component.m_gameObject = clone;
				clone.m_components.Add(component);
				p_map[p_source.m_components[i]] = component;
			}
			foreach (Transform child in from.m_children.ToArray())
			{
				GameObject childClone = CloneHierarchy(child.gameObject, p_map);
				childClone.transform.m_parent = to;
				to.m_children.Add(childClone.transform);
			}
			return clone;
		}

		// The fields that Unity serializes: public or [SerializeField], of serializable types.
		static void CopyFields(object p_from, object p_to, Type p_type, Dictionary<Object, Object> p_map)
		{
			for (Type type = p_type; type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsNotSerialized) continue;
					if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
					if (!IsSerializable(field.FieldType)) continue;
					field.SetValue(p_to, CopyValue(field.GetValue(p_from), p_map));
				}
		}

		static bool IsSerializable(Type p_type)
		{
			if (p_type.IsValueType || p_type == typeof(string) || typeof(Object).IsAssignableFrom(p_type)) return true;
			if (typeof(Events.UnityEventBase).IsAssignableFrom(p_type)) return true;
			if (p_type.IsArray) return IsSerializable(p_type.GetElementType());
			if (p_type.IsGenericType) return p_type.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(p_type.GetGenericArguments()[0]);
			return p_type.IsClass && p_type.IsSerializable && !typeof(Delegate).IsAssignableFrom(p_type);
		}

		internal static object CopyValue(object p_value, Dictionary<Object, Object> p_map)
		{
			if (p_value == null || p_value is string || p_value.GetType().IsValueType) return p_value;
			if (p_value is Object unityObject)
				return p_map.TryGetValue(unityObject, out Object mapped) ? mapped : unityObject;
			if (p_value is Events.UnityEventBase unityEvent) return unityEvent.CloneFor(p_map);
			if (p_value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), p_map), i);
				return copy;
			}
			if (p_value is IList list)
			{
				var copy = (IList)Activator.CreateInstance(list.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, p_map));
				return copy;
			}
			object instance = Activator.CreateInstance(p_value.GetType(), true);
			CopyFields(p_value, instance, p_value.GetType(), p_map);
			return instance;
		}

		// ---- Destroy: takes effect at the end of the frame (or after the delay)
		public static void Destroy(Object p_object) { Destroy(p_object, 0f); }
		public static void Destroy(Object p_object, float p_delay)
		{
			if (IsNull(p_object)) return;
			s_pendingDestroys.Add(new KeyValuePair<Object, double>(p_object, PlayerLoop.s_time + p_delay));
		}

		public static void DestroyImmediate(Object p_object)
		{
			if (IsNull(p_object)) return;
			// A Transform on its own is silently left in place here, whereas Unity refuses to
			// destroy it and logs an error.
			if (p_object is GameObject gameObject) gameObject.DestroyHierarchy();
			else if (p_object is Component component && !(p_object is Transform)) component.gameObject.RemoveComponent(component);
			else if (!(p_object is Component)) p_object.m_destroyed = true;
		}

		internal static void ProcessPendingDestroys()
		{
			while (true)
			{
				int index = s_pendingDestroys.FindIndex(pending => pending.Value <= PlayerLoop.s_time + 1e-6);
				if (index < 0) return;
				Object target = s_pendingDestroys[index].Key;
				s_pendingDestroys.RemoveAt(index);
				DestroyImmediate(target);
			}
		}
	}
}
