// Stand-in for the Play Games plug-in's PlayGamesPlatform: sign-in (as the player PLAY_GAMES_PLAYER
// names), achievements (from achievements.txt, progress kept for the run), leaderboards (best score
// of each board for the run) and the real-time room client. Activate() resets all of it.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform sInstance = new PlayGamesPlatform();
		readonly List<Achievement> mAchievements = new List<Achievement>();
		readonly Dictionary<string, long> mBoards = new Dictionary<string, long>();
		readonly RealTimeMultiplayerClient mRealTime = new RealTimeMultiplayerClient();
		string mUser;

		PlayGamesPlatform()
		{
			Reset();
		}

		public static PlayGamesPlatform Instance
		{
			get { return sInstance; }
		}

		public RealTimeMultiplayerClient RealTime
		{
			get { return mRealTime; }
		}

		// Makes the platform the active one: signed out, achievements reloaded, no scores, no room.
		public static PlayGamesPlatform Activate()
		{
			sInstance.Reset();
			return sInstance;
		}

		void Reset()
		{
			mRealTime.Leave(false);
			mUser = null;
			mBoards.Clear();
			mAchievements.Clear();
			string path = Path.Combine(AppContext.BaseDirectory, "achievements.txt");
			if (!File.Exists(path))
			{
				Host.Print("Play Games: no achievements.txt beside the program");
				return;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				string[] f = line.Split('|');
				int steps, coin;
				if (line.Trim().Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				if (f.Length != 4 || !int.TryParse(f[2], out steps) || !int.TryParse(f[3], out coin))
				{
					Host.Print("Play Games: bad achievements.txt line: " + line);
					continue;
				}
				mAchievements.Add(new Achievement { Id = f[0].Trim(), Description = f[1].Trim(), TotalSteps = Math.Max(0, steps), rewardCoin = coin });
			}
		}

		// Succeeds when PLAY_GAMES_PLAYER names a player; the callback comes on the main thread.
		public void Authenticate(Action<bool> callback)
		{
			string name = (Environment.GetEnvironmentVariable("PLAY_GAMES_PLAYER") ?? "").Trim();
			Host.RunOnMainThread(() =>
			{
				bool ok = name.Length > 0;
				mUser = ok ? name : null;
				Host.Print(ok ? "Play Games: signed in as " + name : "Play Games: sign-in refused");
				if (callback != null)
				{
					callback(ok);
				}
			});
		}

		public bool IsAuthenticated()
		{
			return mUser != null;
		}

		public string UserName
		{
			get { return mUser ?? ""; }
		}

		static void Answer(Action<bool> callback, bool ok)
		{
			if (callback != null)
			{
				callback(ok);
			}
		}

		Achievement Find(string id)
		{
			Achievement a = mAchievements.Find(x => x.Id == id);
			if (a == null)
			{
				Host.Print("Play Games: unknown achievement " + id);
			}
			return a;
		}

		// Adds steps to an incremental achievement; reaching its total unlocks it.
		public void IncrementAchievement(string id, int steps, Action<bool> callback)
		{
			Achievement a = IsAuthenticated() ? Find(id) : null;
			if (a == null || !a.IsIncremental || steps <= 0)
			{
				if (a != null)
				{
					Host.Print("Play Games: cannot increment " + id + " by " + steps);
				}
				Answer(callback, false);
				return;
			}
			if (!a.IsUnlocked)
			{
				a.CurrentSteps = Math.Min(a.TotalSteps, a.CurrentSteps + steps);
				a.IsUnlocked = a.CurrentSteps >= a.TotalSteps;
				Host.Print("Play Games: achievement " + id + " +" + steps + " (" + a.CurrentSteps + "/" + a.TotalSteps + ")" + (a.IsUnlocked ? ", unlocked" : ""));
			}
			Answer(callback, true);
		}

		public void UnlockAchievement(string id, Action<bool> callback)
		{
			Achievement a = IsAuthenticated() ? Find(id) : null;
			if (a == null)
			{
				Answer(callback, false);
				return;
			}
			if (!a.IsUnlocked)
			{
				a.IsUnlocked = true;
				a.CurrentSteps = a.TotalSteps;
				Host.Print("Play Games: achievement " + id + " unlocked");
			}
			Answer(callback, true);
		}

		// Calls back before returning, with a copy of every achievement (none while signed out).
		public void LoadAchievements(Action<Achievement[]> callback)
		{
			List<Achievement> list = new List<Achievement>();
			if (IsAuthenticated())
			{
				mAchievements.ForEach(a => list.Add(a.Copy()));
			}
			if (callback != null)
			{
				callback(list.ToArray());
			}
		}

		public void ShowAchievementsUI()
		{
			if (IsAuthenticated())
			{
				Host.Print("Play Games: achievements of " + mUser);
				mAchievements.ForEach(a => Host.Print("Play Games:   " + a));
			}
		}

		// Keeps the best score of each board for the run.
		public void SubmitScore(long score, string boardId, Action<bool> callback)
		{
			if (!IsAuthenticated() || string.IsNullOrEmpty(boardId))
			{
				Answer(callback, false);
				return;
			}
			long best;
			if (!mBoards.TryGetValue(boardId, out best) || score > best)
			{
				mBoards[boardId] = best = score;
			}
			Host.Print("Play Games: score " + score + " submitted to " + boardId + " (best " + best + ")");
			Answer(callback, true);
		}

		public void ShowLeaderboardUI()
		{
			if (IsAuthenticated())
			{
				Host.Print("Play Games: leaderboards of " + mUser + (mBoards.Count == 0 ? ": no scores yet" : ""));
				foreach (KeyValuePair<string, long> b in mBoards)
				{
					Host.Print("Play Games:   " + b.Key + " best " + b.Value);
				}
			}
		}
	}
}
