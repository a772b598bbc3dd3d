using UnityEngine;
using Lanroro;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

namespace Lanroro
{
	public class GameCenterDefault {
		public static string target;
		public static GameCenterConfig config;

		public static void SetupGameCenter(string targetName, GameCenterConfig c) {
			target = targetName;
			config = c;

		}

		public static void FetchGameCenterRecords(string leaderboardId, int playerScope, int timeScope) {
			// Replies with an empty string instead of a record, which still ends the pending fetch
			// in GameCenter.
			GameObject.Find(target).SendMessage("OnGameCenterRecordFetched", string.Empty);
		}

		public static string GetPlayerName() {
			return "Lanroro";
		}

		public static void ShowLeaderboardUI() {
			Social.ShowLeaderboardUI();
		}

		public static void ShowAchievementsUI() {
			Social.ShowAchievementsUI();
		}

		public static void ReportScore(string identifier, int score) {
		
			var dict = new Dictionary<string, object>();
			
			dict.Add("id", identifier);
			dict.Add("score", score);
			// SendMessage is synchronous, so OnScoreReported runs before this method returns.
			GameObject.Find(target).SendMessage("OnScoreReported", dict);
		}

		public static void ReportAchievement(string identifier, float progress) {
			var dict = new Dictionary<string, object>();
			
			dict.Add("id", identifier);
			dict.Add("progress", progress);
			GameObject.Find(target).SendMessage("OnAchievementReported", dict);
		}

	}
}
