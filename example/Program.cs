using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// Plays the Unity player's part: starts at "1. Logo" on a 1280x720 screen and runs frames at real
/// time, while the commands of standard input are carried out one at a time. It ends at quit, at the
/// end of input, or when the game calls Application.Quit.
/// </summary>
static class Program
{
	const double FrameTime = 1.0 / 60.0;
	// longest frame the game is stepped by, as Unity's maximum delta time
	const double MaxFrame = 1.0 / 3.0;

	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double lastFrame;

	static int Main()
	{
		Host.SetScreen(1280, 720);
		Scenes.RegisterAll();
		Host.LoadScene("1. Logo");

		// standard input is read on its own thread so that frames go on while it waits
		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while((line = Console.In.ReadLine()) != null)
				lines.Add(line);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		lastFrame = clock.Elapsed.TotalSeconds;
		while(true)
		{
			string line;
			if(Host.Quitting)
				break;
			if(lines.TryTake(out line))
			{
				if(Commands.Run(line, Pass) == false)
					break;
			}
			else if(lines.IsCompleted)
				break;
			else
				Frame();
		}
		return 0;
	}

	/// <summary>
	/// Runs frames at real time until about that many seconds have passed.
	/// </summary>
	static void Pass(float seconds)
	{
		double passed = 0;
		do
		{
			passed += Frame();
		}
		while(passed < seconds - FrameTime * 0.5 && Host.Quitting == false);
	}

	/// <summary>
	/// Waits for the next frame (at most 60 a second) and steps the game by the real time since the
	/// previous one.
	/// </summary>
	static double Frame()
	{
		double wait = lastFrame + FrameTime - clock.Elapsed.TotalSeconds;
		if(wait > 0)
			Thread.Sleep(TimeSpan.FromSeconds(wait));
		double now = clock.Elapsed.TotalSeconds;
		double dt = Math.Min(now - lastFrame, MaxFrame);
		lastFrame = now;
		Host.Step((float)dt);
		return dt;
	}
}
