using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Runs the program's scenes through the host for a test: its own PlayerPrefs file and player, the
/// host's commands, and what the game printed.
/// </summary>
public static class TestGame
{
	static StringWriter output;

	/// <summary>
	/// Starts the program at "1. Logo" and lets it run that many seconds, by default till the lobby
	/// has signed in. keepPrefs keeps the previous run's PlayerPrefs file, as a second run of the
	/// program would.
	/// </summary>
	public static void Start(string player = null, bool keepPrefs = false, float seconds = 1.5f)
	{
		string prefs = Path.Combine(Path.GetTempPath(), "game_tests_prefs_" + Environment.ProcessId + ".txt");
		if(keepPrefs == false && File.Exists(prefs))
			File.Delete(prefs);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER", player);
		Host.Reset();
		output = new StringWriter();
		Host.Output = output;
		Scenes.RegisterAll();
		Host.LoadScene("1. Logo");
		Host.Run(seconds);
	}

	public static void Do(params string[] lines)
	{
		foreach(string line in lines)
			Commands.Run(line, s => Host.Run(s));
	}

	public static void Wait(float seconds)
	{
		Host.Run(seconds);
	}

	/// <summary>
	/// What was printed since the last call.
	/// </summary>
	public static string Output()
	{
		string text = output.ToString();
		output.GetStringBuilder().Clear();
		return text;
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}
}
