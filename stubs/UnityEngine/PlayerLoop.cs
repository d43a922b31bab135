// Stand-in for the Unity engine (not Unity's code): the player loop, its one entry for the host
// (PlayerLoop.RunFrame), Time, Application, Screen, Input and the log (Debug).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static double s_time;
		internal static double s_unscaledTime;

		// One frame: time advances by the frame's length times the time scale, then Start, Update,
		// the coroutines, the animators, the trigger checks and the pending destroys.
		public static void RunFrame(float p_frameTime)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = p_frameTime;
			Time.deltaTime = p_frameTime * Time.timeScale;
			s_time += Time.deltaTime;
			s_unscaledTime += p_frameTime;

			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
				if (!behaviour.m_started && behaviour.m_awoken && behaviour.isActiveAndEnabled)
				{
					behaviour.m_started = true;
					behaviour.Call("Start");
				}
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
				if (behaviour.m_started && behaviour.isActiveAndEnabled && !behaviour.m_destroyed)
					behaviour.Call("Update");
			foreach (Coroutine coroutine in s_coroutines.ToArray())
			{
				if (coroutine.m_stopped) s_coroutines.Remove(coroutine);
				else if (coroutine.m_steppedFrame != Time.frameCount && coroutine.m_resumeAt <= s_time + 1e-5) coroutine.Step();
			}
			foreach (Animator animator in Object.FindObjectsOfType<Animator>())
				if (animator.enabled) animator.Advance(Time.deltaTime);
			Physics2D.CheckTriggers();
			Object.ProcessPendingDestroys();
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get { return (float)PlayerLoop.s_time; } }
		public static float unscaledTime { get { return (float)PlayerLoop.s_unscaledTime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string p_condition, string p_stackTrace, LogType p_type);
		public static event LogCallback logMessageReceived;
		// Set by the host: false while it acts as the editor outside play mode.
		public static bool isPlaying { get; set; } = true;

		internal static void Log(string p_message, string p_stackTrace, LogType p_type)
		{
			(p_type == LogType.Log ? Console.Out : Console.Error).WriteLine(p_message);
			logMessageReceived?.Invoke(p_message, p_stackTrace, p_type);
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 540;
	}

	// The host sets what the player does with the mouse.
	public static class Input
	{
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; set; }
		public static float GetAxis(string p_axisName) { return s_axes.TryGetValue(p_axisName, out float value) ? value : 0f; }
		public static void SetAxis(string p_axisName, float p_value) { s_axes[p_axisName] = p_value; }
	}

	public static class Debug
	{
		public static void Log(object p_message) { Application.Log(p_message == null ? "Null" : p_message.ToString(), "", LogType.Log); }
		public static void LogError(object p_message) { Application.Log(p_message.ToString(), "", LogType.Error); }
		public static void LogException(Exception p_exception) { Application.Log(p_exception.GetType().Name + ": " + p_exception.Message, p_exception.StackTrace, LogType.Exception); }
		public static void DrawLine(Vector3 p_start, Vector3 p_end, Color p_color) { Log("Debug.DrawLine " + p_start + " " + p_end + " " + p_color); }
	}
}
