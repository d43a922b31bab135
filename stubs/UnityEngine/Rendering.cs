// Stand-in for the Unity engine (not Unity's code): the orthographic camera, renderers and sprites.
// Nothing is drawn: Gizmos and GL calls write one line each to the log.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Color backgroundColor;

		public static Camera main
		{
			get
			{
				foreach (GameObject gameObject in GameObject.s_all)
					if (gameObject.tag == "MainCamera" && gameObject.activeInHierarchy)
					{
						var camera = gameObject.GetComponent<Camera>();
						if (camera != null && camera.enabled) return camera;
					}
				return null;
			}
		}

		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
		float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p_position)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p_position.x / Screen.width - 0.5f) * 2f * halfWidth,
				c.y + (p_position.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p_position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p_position)
		{
			Vector3 c = transform.position;
			return new Vector3(((p_position.x - c.x) / (2f * halfWidth) + 0.5f) * Screen.width,
				((p_position.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, p_position.z - c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 p_position)
		{
			return ScreenToWorldPoint(new Vector3(p_position.x * Screen.width, p_position.y * Screen.height, p_position.z));
		}
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int p_width, int p_height) { width = p_width; height = p_height; }
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }

		/// <summary>
		/// The pivot is dropped in this stub; Unity's Sprite.Create keeps it.
		/// </summary>
		public static Sprite Create(Texture2D p_texture, Rect p_rect, Vector2 p_pivot)
		{
			return new Sprite { texture = p_texture, rect = p_rect };
		}
	}

	public class Renderer : Component
	{
		static readonly List<string> s_sortingLayers = new List<string>();
		[SerializeField] bool m_enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

		/// <summary>
		/// This stub numbers names in the order they are first asked for, so an undefined name gets
		/// a new ID; Unity takes the IDs from the project's sorting layers.
		/// </summary>
		public int sortingLayerID
		{
			get
			{
				if (!s_sortingLayers.Contains(sortingLayerName)) s_sortingLayers.Add(sortingLayerName);
				return s_sortingLayers.IndexOf(sortingLayerName);
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class GUIStyle { }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, whereas Unity returns null for a name it cannot find.
		/// </summary>
		public static Shader Find(string p_name) { return new Shader { name = p_name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
		public Material(Shader p_shader) { shader = p_shader; }
		public void SetInt(string p_name, int p_value) { m_ints[p_name] = p_value; }
		/// <summary>
		/// Only logs and returns true in this stub; Unity activates the pass for rendering.
		/// </summary>
		public bool SetPass(int p_pass) { Debug.Log("Material.SetPass " + p_pass); return true; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 p_from, Vector3 p_to) { Debug.Log("Gizmos.DrawLine " + p_from + " " + p_to + " " + color); }
		public static void DrawSphere(Vector3 p_center, float p_radius) { Debug.Log("Gizmos.DrawSphere " + p_center + " " + p_radius + " " + color); }
		public static void DrawWireSphere(Vector3 p_center, float p_radius) { Debug.Log("Gizmos.DrawWireSphere " + p_center + " " + p_radius + " " + color); }
	}

	public static class GL
	{
		public const int LINES = 1;
		public static void PushMatrix() { Debug.Log("GL.PushMatrix"); }
		public static void PopMatrix() { Debug.Log("GL.PopMatrix"); }
		public static void LoadOrtho() { Debug.Log("GL.LoadOrtho"); }
		public static void Begin(int p_mode) { Debug.Log("GL.Begin " + p_mode); }
		public static void End() { Debug.Log("GL.End"); }
		public static void Color(Color p_color) { Debug.Log("GL.Color " + p_color); }
		public static void Vertex(Vector3 p_vertex) { Debug.Log("GL.Vertex " + p_vertex); }
	}
}

namespace UnityEngine.Rendering
{
	public enum BlendMode { Zero = 0, One = 1, SrcAlpha = 5, OneMinusSrcAlpha = 10 }
	public enum CullMode { Off = 0, Front = 1, Back = 2 }
}
