/*
 * Wraps a command-driven Player and collects engine log lines for the test that built it. Tests
 * mix Run commands with static lookups by name or type, and with helpers that touch, build and
 * wait on top of them; engine state is static, so one Game is live at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the example's scene and plays it through the example's commands.
public class Game
{
	/// <summary>
	/// Receives all log lines; each new Game replaces the last.
	/// </summary>
	static Game s_current;
	public readonly List<string> log = new List<string>();
	public readonly List<string> errors = new List<string>();
	readonly Player m_player;

	static Game()
	{
		Application.logMessageReceived += (p_condition, p_stackTrace, p_type) =>
		{
			if (s_current == null) return;
			s_current.log.Add(p_condition);
			// Error entries append the stack trace, which Debug.LogError leaves empty.
			if (p_type == LogType.Error || p_type == LogType.Exception) s_current.errors.Add(p_condition + p_stackTrace);
		};
	}

	public Game(int p_seed = 3)
	{
		// Set before seeding so lines logged by the seed command land here.
		s_current = this;
		m_player = new Player(TextWriter.Null);
		Run("seed " + p_seed);
	}

	public void Run(params string[] p_commands)
	{
		foreach (string command in p_commands) m_player.Run(command);
	}

	public static T Find<T>(string p_name) { return GameObject.Find(p_name).GetComponent<T>(); }
	public static string Text(string p_name) { return Find<Text>(p_name).text; }
	public static bool Visible(string p_name) { return Find<CanvasGroup>(p_name).alpha > 0f; }
	public static bool Playing(string p_name) { return Find<AudioSource>(p_name).isPlaying; }
	public static Person[] People() { return UnityEngine.Object.FindObjectsOfType<Person>(); }
	public static GridTile[] Tiles() { return UnityEngine.Object.FindObjectsOfType<GridTile>(); }
	public static GameController Controller { get { return GameController.instance; } }

	public static GridTile FreeTile(bool p_wide)
	{
		return Tiles().First(tile => tile.tileStatus == TileStatus.Available && tile.verticalMainTile &&
			(!p_wide || (tile.horizontalMainTile && tile.horizontalSecondTile.tileStatus == TileStatus.Available)));
	}

	public void Touch(Vector3 p_world)
	{
		// Invariant culture keeps a dot as the decimal separator in the command text.
		Vector3 screen = Camera.main.WorldToScreenPoint(p_world);
		Run(string.Format(CultureInfo.InvariantCulture, "touch {0} {1}", screen.x, screen.y));
	}

	public void StartLevel1() { Run("click Level1Button", "wait 1.5", "click StageStartCloseButton"); }

	public GridTile Build(int p_facility)
	{
		// Facilities 1 and 2 take one tile; any other, such as 0 or 3, takes a wide tile whose
		// horizontal partner is also free.
		GridTile tile = FreeTile(p_facility != 1 && p_facility != 2);
		Touch(tile.transform.position);
		Run("wait 2", "click FacilityButton" + p_facility, "click BuildButton", "wait 2");
		return tile;
	}

	public static bool WaitUntil(Func<bool> p_condition, float p_seconds)
	{
		// One check per frame step, plus a final one after the time runs out.
		for (float waited = 0f; waited < p_seconds; waited += Player.FrameTime)
		{
			if (p_condition()) return true;
			Player.Wait(Player.FrameTime);
		}
		return p_condition();
	}
}
