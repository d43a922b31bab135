// Stand-in for the Unity engine (not Unity's code): audio sources that make no sound but keep
// their state, an animator with named states, and Resources.Load of text assets.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string p_name, int p_lengthSamples, int p_channels, int p_frequency, bool p_stream)
		{
			return new AudioClip { name = p_name, length = (float)p_lengthSamples / p_frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;
		public bool playOnAwake;
		bool m_playing;
		double m_playStart;

		public void Play() { m_playing = true; m_playStart = PlayerLoop.s_unscaledTime; }
		public void Stop() { m_playing = false; }
		internal override void OnObjectActiveChanged(bool p_active) { if (p_active && playOnAwake && enabled) Play(); }

		// From Play until the clip's length has passed, or Stop; a looping source plays on.
		public bool isPlaying
		{
			get { return m_playing && clip != null && isActiveAndEnabled && (loop || PlayerLoop.s_unscaledTime - m_playStart < clip.length); }
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string m_name;
		internal AnimatorStateInfo(string p_name) { m_name = p_name; }
		public bool IsName(string p_name) { return m_name == p_name; }
	}

	// The animator controller is reduced to an entry state and timed transitions, which the host
	// sets as the controller asset would. It goes back to the entry state when it or its object turns
	// on or off, as Unity's does (keepAnimatorStateOnDisable off).
	public class Animator : Behaviour
	{
		[System.Serializable]
		public class Transition
		{
			public string from, to;
			public float after;
		}

		public string entryState = "";
		public List<Transition> transitions = new List<Transition>();
		string m_state = "";
		float m_stateTime;

		public void AddTransition(string p_from, string p_to, float p_after)
		{
			transitions.Add(new Transition { from = p_from, to = p_to, after = p_after });
		}

		public void Play(string p_stateName) { m_state = p_stateName; m_stateTime = 0f; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int p_layerIndex) { return new AnimatorStateInfo(m_state); }

		internal override void OnObjectActiveChanged(bool p_active) { Play(entryState); }
		internal override void OnEnabledChanged(bool p_enabled) { Play(entryState); }

		internal void Advance(float p_deltaTime)
		{
			m_stateTime += p_deltaTime;
			foreach (Transition transition in transitions)
				if (transition.from == m_state && m_stateTime >= transition.after) { Play(transition.to); return; }
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string p_text) { text = p_text; }
	}

	public static class Resources
	{
		// A file of that name (any extension) in the Resources folder beside the program.
		public static Object Load(string p_path)
		{
			string folder = Path.Combine(System.AppContext.BaseDirectory, "Resources");
			string directory = Path.Combine(folder, Path.GetDirectoryName(p_path) ?? "");
			if (!Directory.Exists(directory)) return null;
			foreach (string file in Directory.GetFiles(directory, Path.GetFileName(p_path) + ".*"))
				return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(p_path) };
			return null;
		}
	}
}
