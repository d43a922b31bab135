// Stand-in for the Unity engine (not Unity's code): 2D colliders, the point raycast and trigger
// events. Shapes have no rotation or scale: a box around its position, a polygon of local points.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component { }

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;

		internal abstract Vector2[] WorldPoints();

		public Bounds bounds
		{
			get
			{
				Vector2[] points = WorldPoints();
				Vector2 min = points[0], max = points[0];
				foreach (Vector2 point in points)
				{
					min = new Vector2(System.Math.Min(min.x, point.x), System.Math.Min(min.y, point.y));
					max = new Vector2(System.Math.Max(max.x, point.x), System.Math.Max(max.y, point.y));
				}
				return new Bounds(new Vector3(min.x, min.y, transform.position.z), new Vector3(max.x, max.y, transform.position.z));
			}
		}

		internal bool Contains(Vector2 p_point)
		{
			Vector2[] shape = WorldPoints();
			bool inside = false;
			for (int i = 0, j = shape.Length - 1; i < shape.Length; j = i++)
				if ((shape[i].y > p_point.y) != (shape[j].y > p_point.y) &&
					p_point.x < (shape[j].x - shape[i].x) * (p_point.y - shape[i].y) / (shape[j].y - shape[i].y) + shape[i].x)
					inside = !inside;
			return inside;
		}

		internal bool Overlaps(Collider2D p_other)
		{
			Vector2[] a = WorldPoints(), b = p_other.WorldPoints();
			foreach (Vector2 point in a) if (p_other.Contains(point)) return true;
			foreach (Vector2 point in b) if (Contains(point)) return true;
			for (int i = 0; i < a.Length; i++)
				for (int j = 0; j < b.Length; j++)
					if (SegmentsCross(a[i], a[(i + 1) % a.Length], b[j], b[(j + 1) % b.Length])) return true;
			return false;
		}

		static float Cross(Vector2 p_o, Vector2 p_a, Vector2 p_b) { return (p_a.x - p_o.x) * (p_b.y - p_o.y) - (p_a.y - p_o.y) * (p_b.x - p_o.x); }
		static bool SegmentsCross(Vector2 p_a, Vector2 p_b, Vector2 p_c, Vector2 p_d)
		{
			return Cross(p_a, p_b, p_c) * Cross(p_a, p_b, p_d) < 0 && Cross(p_c, p_d, p_a) * Cross(p_c, p_d, p_b) < 0;
		}

		internal bool HasBody()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody2D>() != null) return true;
			return false;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal override Vector2[] WorldPoints()
		{
			// The box is always centred on the transform's position; Unity's BoxCollider2D also
			// shifts it by its offset, which this stub does not have.
			Vector2 c = transform.position;
			float w = size.x / 2, h = size.y / 2;
			return new[] { new Vector2(c.x - w, c.y - h), new Vector2(c.x + w, c.y - h), new Vector2(c.x + w, c.y + h), new Vector2(c.x - w, c.y + h) };
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];

		internal override Vector2[] WorldPoints()
		{
			Vector2 c = transform.position;
			var world = new Vector2[points.Length];
			for (int i = 0; i < points.Length; i++) world[i] = points[i] + c;
			return world;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		static HashSet<KeyValuePair<Collider2D, Collider2D>> s_contacts = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

		static List<Collider2D> ActiveColliders()
		{
			return new List<Collider2D>(Object.FindObjectsOfType<Collider2D>()).FindAll(collider => collider.enabled);
		}

		// The scripts cast with a zero 2D direction: the hit is the collider that holds the point.
		public static RaycastHit2D Raycast(Vector2 p_origin, Vector2 p_direction, float p_distance, int p_layerMask)
		{
			foreach (Collider2D collider in ActiveColliders())
				if ((p_layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Contains(p_origin))
					return new RaycastHit2D { collider = collider };
			return new RaycastHit2D();
		}

		// A trigger and another collider that begin to overlap, one of them with a Rigidbody2D,
		// send OnTriggerEnter2D to the scripts of both objects.
		internal static void CheckTriggers()
		{
			List<Collider2D> colliders = ActiveColliders();
			var contacts = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			var entered = new List<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.gameObject == b.gameObject || !(a.HasBody() || b.HasBody()) || !a.Overlaps(b)) continue;
					var pair = new KeyValuePair<Collider2D, Collider2D>(a, b);
					contacts.Add(pair);
					// Only entering is reported: this stub never sends OnTriggerStay2D or
					// OnTriggerExit2D, unlike Unity.
					if (!s_contacts.Contains(pair)) entered.Add(pair);
				}
			s_contacts = contacts;
			foreach (KeyValuePair<Collider2D, Collider2D> pair in entered)
			{
				if (!pair.Key.isActiveAndEnabled || !pair.Value.isActiveAndEnabled) continue;
				SendTriggerEnter(pair.Key.gameObject, pair.Value);
				if (pair.Key.isActiveAndEnabled && pair.Value.isActiveAndEnabled) SendTriggerEnter(pair.Value.gameObject, pair.Key);
			}
		}

		static void SendTriggerEnter(GameObject p_target, Collider2D p_other)
		{
			foreach (Component component in p_target.m_components.ToArray())
				if (component is MonoBehaviour behaviour) behaviour.Call("OnTriggerEnter2D", p_other);
		}
	}
}
