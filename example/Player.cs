/*
 * Turns each script line into an action on the scene and echoes it first. Input is simulated by
 * setting Input values, building PointerEventData or calling handlers directly, and messages go
 * through SendMessage. Time moves only when PlayerLoop.RunFrame is called, in steps of FrameTime.
 * The constructor calls Scene.Build once, before any command can run. Input handlers run through
 * Handle, so an exception is logged and later commands still run. Show prints a snapshot read from
 * the objects that FindObjectsOfType returns.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Unity's part at run time: the player loop in frames of a fixed length, and the player's input as
// typed commands (see the README).
public class Player
{
	/// <summary>
	/// Fixed length of every simulated frame: at 0.05 s, one second of waiting runs 20 frames.
	/// </summary>
	public const float FrameTime = 0.05f;
	/// <summary>
	/// Parsing and formatting use the invariant culture, so "1.5" reads as one and a half on any
	/// machine.
	/// </summary>
	static readonly CultureInfo s_invariant = CultureInfo.InvariantCulture;
	readonly TextWriter m_out;

	public Player(TextWriter p_out)
	{
		m_out = p_out;
		Scene.Build();
	}

	public void Run(string p_line)
	{
		string line = p_line.Trim();
		// Blank lines and lines starting with # are skipped before the echo, so they never appear
		// in the output.
		if (line.Length == 0 || line.StartsWith("#")) return;
		m_out.WriteLine("> " + line);
		// Empty entries are dropped, so several spaces between words still give one argument per
		// word.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words[0])
		{
			case "click": Click(words[1]); break;
			// A fourth word, if present, is the message argument; any words after it are ignored.
			case "call": Call(words[1], words[2], words.Length > 3 ? words[3] : null); break;
			case "touch":
				// The position is in screen pixels, and ScreenTouched runs at once, with no frame
				// passing.
				Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0f);
				Handle(UnityEngine.Object.FindObjectOfType<InputManager>().ScreenTouched);
				break;
			case "drag":
				var inputManager = UnityEngine.Object.FindObjectOfType<InputManager>();
				// The whole delta goes into one drag event, and EndDrag follows at once, with no
				// frame between them.
				var pointer = new PointerEventData(EventSystem.current) { delta = new Vector2(Number(words[1]), Number(words[2])) };
				Handle(() => inputManager.ScreenDrag(pointer));
				Handle(inputManager.EndDrag);
				break;
			case "scroll":
				// The wheel value holds for exactly one frame and is then reset to zero, so later
				// frames see no scroll.
				Input.SetAxis("Mouse ScrollWheel", Number(words[1]));
				PlayerLoop.RunFrame(FrameTime);
				Input.SetAxis("Mouse ScrollWheel", 0f);
				break;
			case "wait": Wait(Number(words[1])); break;
			case "seed": UnityEngine.Random.InitState(int.Parse(words[1])); break;
			// "editmode on" makes isPlaying false; any other word makes it true.
			case "editmode": Application.isPlaying = words[1] != "on"; break;
			case "show": Show(); break;
			default: m_out.WriteLine("unknown command: " + words[0]); break;
		}
	}

	public static void Wait(float p_seconds)
	{
		// The frame count is ceil(seconds / 0.05 - 0.001), and the small subtraction keeps float
		// error from adding a frame. For example, 1 s gives 20 frames, 0.06 s gives ceil(1.199) =
		// 2, and 0 or less gives none.
		for (int frames = Mathf.CeilToInt(p_seconds / FrameTime - 0.001f); frames > 0; frames--) PlayerLoop.RunFrame(FrameTime);
	}

	static float Number(string p_word) { return float.Parse(p_word, s_invariant); }

	// A button takes the click when it is active, no canvas group above it blocks raycasts and no
	// graphic lies over it.
	void Click(string p_name)
	{
		GameObject target = GameObject.Find(p_name);
		Button button = target != null ? target.GetComponent<Button>() : null;
		// Walks from the button up through every ancestor. A single CanvasGroup with
		// blocksRaycasts off is enough to refuse the click, and the walk stops once the button has
		// been dropped.
		for (Transform t = target != null ? target.transform : null; button != null && t != null; t = t.parent)
		{
			var group = t.GetComponent<CanvasGroup>();
			if (group != null && !group.blocksRaycasts) button = null;
		}
		if (button != null && Covered(button.transform)) button = null;
		if (button == null) { m_out.WriteLine("no clickable button " + p_name); return; }
		Handle(button.onClick.Invoke);
	}

	// An active graphic drawn after it among its siblings, whose rect holds its position, takes its touch.
	static bool Covered(Transform p_transform)
	{
		Transform parent = p_transform.parent;
		// Only siblings after the button, which draw over it, are checked. The button's offset
		// from each graphic is tested against the graphic's rect with strict bounds. For example,
		// a rect from (-50, -50) to (50, 50) covers a button 30 right and 10 up, but not one
		// exactly at x = 50.
		for (int i = p_transform.GetSiblingIndex() + 1; parent != null && i < parent.childCount; i++)
		{
			var graphic = parent.GetChild(i).GetComponent<Graphic>();
			if (graphic == null || !graphic.isActiveAndEnabled) continue;
			Rect rect = ((RectTransform)graphic.transform).rect;
			Vector3 offset = p_transform.position - graphic.transform.position;
			if (offset.x > rect.x && offset.x < rect.xMax && offset.y > rect.y && offset.y < rect.yMax) return true;
		}
		return false;
	}

	// What an input handler throws is logged and the game goes on, as Unity's event system does;
	// the player loop's messages and coroutines log theirs themselves.
	static void Handle(Action p_handler)
	{
		try
		{
			p_handler();
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
		}
	}

	// SendMessage, as a UI event, an event trigger, a context menu or the editor calls it.
	void Call(string p_objectName, string p_method, string p_argument)
	{
		GameObject target = GameObject.Find(p_objectName);
		if (target == null) { m_out.WriteLine("no active object " + p_objectName); return; }
		object value = null;
		if (p_argument != null)
		{
			// The argument's type is taken from the first MonoBehaviour on the object that has an
			// instance method of that name, of any visibility, with one parameter. If none is
			// found, the raw string is sent.
			MethodInfo method = target.GetComponents<MonoBehaviour>()
				.Select(behaviour => behaviour.GetType().GetMethod(p_method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				.FirstOrDefault(found => found != null && found.GetParameters().Length == 1);
			value = method == null ? p_argument : Convert(p_argument, method.GetParameters()[0].ParameterType);
		}
		target.SendMessage(p_method, value);
	}

	static object Convert(string p_argument, Type p_type)
	{
		if (p_type == typeof(Vector3))
		{
			// A Vector3 is written as x,y,z with no spaces, since spaces split words: "1,2.5,0"
			// gives (1, 2.5, 0).
			float[] v = p_argument.Split(',').Select(Number).ToArray();
			return new Vector3(v[0], v[1], v[2]);
		}
		// A component parameter takes the name of an active object and receives that object's
		// first component of the parameter's type.
		if (typeof(Component).IsAssignableFrom(p_type)) return GameObject.Find(p_argument).GetComponent(p_type);
		// Other types convert with the invariant culture, for example "3" to the int 3.
		return System.Convert.ChangeType(p_argument, p_type, s_invariant);
	}

	static float Alpha(Transform p_transform)
	{
		// Multiplies the alpha of every CanvasGroup on the object and its ancestors: 0.5 under 0.5
		// gives 0.25, and any group at 0 makes the result 0.
		float alpha = 1f;
		for (Transform t = p_transform; t != null; t = t.parent)
			foreach (CanvasGroup group in t.GetComponents<CanvasGroup>()) alpha *= group.alpha;
		return alpha;
	}

	void Show()
	{
		Camera camera = Camera.main;
		m_out.WriteLine(string.Format(s_invariant, "time {0:F2}  timeScale {1}  camera {2} size {3:F2}  timer {4}",
			Time.time, Time.timeScale, camera.transform.position, camera.orthographicSize, UnityEngine.Object.FindObjectOfType<GameTimer>().remainingTime));
		// A group counts as visible only when this product is above zero, so a group hidden by a
		// parent's group is left out.
		m_out.WriteLine("visible: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<CanvasGroup>().Where(g => Alpha(g.transform) > 0f).Select(g => g.name)));
		m_out.WriteLine("texts: " + string.Join(" | ", UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text.Length > 0).Select(t => t.name + ": " + t.text)));
		foreach (GridTile tile in UnityEngine.Object.FindObjectsOfType<GridTile>())
		{
			// Tiles are reported in screen pixels, the same space that the touch command takes.
			Vector3 screen = camera.WorldToScreenPoint(tile.transform.position);
			m_out.WriteLine(string.Format(s_invariant, "  tile {0} {1} at ({2:F0}, {3:F0})", tile.name, tile.tileStatus, screen.x, screen.y));
		}
		foreach (Person person in UnityEngine.Object.FindObjectsOfType<Person>())
			m_out.WriteLine(string.Format(s_invariant, "  person {0} {1} life {2:F0} at {3}", person.name, person.diseaseType, person.life, person.transform.position));
		foreach (Ambulance ambulance in UnityEngine.Object.FindObjectsOfType<Ambulance>())
			m_out.WriteLine("  ambulance " + ambulance.name + " at " + ambulance.transform.position);
		m_out.WriteLine("audio: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying)
			.Select(a => string.Format(s_invariant, "{0} {1:F1}{2}", a.name, a.volume, a.mute ? " muted" : ""))));
	}
}
