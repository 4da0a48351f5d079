/*
 * Sets the environment variables the game reads for Facebook, Twitter, Parse data and player
 * prefs, captures the console into a StringWriter, then builds the scene. Tests feed command
 * strings to that scene and search the captured text. Because the environment and the console are
 * shared by the whole process, the assembly attribute runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The example's scene under the settings a test gives, with what it prints kept.
/// </summary>
static class Game
{
	/// <summary>
	/// Replaced on each Start, so it holds only what the latest scene printed.
	/// </summary>
	public static StringWriter output;

	public static Scene Start(bool debug = false, string facebook = null, string twitter = null, string parse = null, string prefs = null)
	{
		Environment.SetEnvironmentVariable("FACEBOOK_ID", facebook);
		// A name is set only together with an id, so a null id also clears the name.
		Environment.SetEnvironmentVariable("FACEBOOK_NAME", facebook == null ? null : "Robin");
		Environment.SetEnvironmentVariable("TWITTER_NAME", twitter);
		Environment.SetEnvironmentVariable("PARSE_DATA_FILE", parse);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		output = new StringWriter();
		Console.SetOut(output);
		return Scene.Build(debug);
	}

	public static void Run(this Scene scene, params string[] commands)
	{
		foreach (string command in commands) scene.Do(command);
	}

	/// <summary>
	/// NO at the first launch, Play, then the countdown: playing.
	/// </summary>
	public static Scene Playing(string facebook = null, string twitter = null)
	{
		Scene scene = Start(facebook: facebook, twitter: twitter);
		scene.Run("wait 0.1", "click Button1", "wait 0.1", "click Play", "wait 3.2");
		Assert.Equal(GameManager.GameState.playing, scene.gameManager.currentState);
		return scene;
	}

	public static string File(params string[] lines)
	{
		string path = Path.GetTempFileName();
		System.IO.File.WriteAllLines(path, lines);
		return path;
	}

	public static string Player(int n, int highscore)
	{
		// Player(2, 50) gives objectId "player2", facebookId "2", name "player 2" and highscore
		// 50.
		return "{\"className\":\"_User\",\"objectId\":\"player" + n + "\",\"facebookId\":\"" + n + "\",\"name\":\"player " + n + "\",\"highscore\":" + highscore + ",\"version\":\"1.0.3\"}";
	}

	public static List<LeaderboardCell> Rows(Scene scene)
	{
		UnityEngine.Transform list = scene.userManager.leaderboard.transform;
		// One entry per leaderboard child, in child order; a child without a LeaderboardCell gives
		// null.
		return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<LeaderboardCell>()).ToList();
	}
}
