/*
 * iOS backend for GameCenter. Setup hands the config to native code as JSON and starts player
 * authentication through Social.localUser. Reports translate logical ids into platform ids through
 * the config maps. Each reply carries the logical id back to the GameCenter object, so the queued
 * entry can be matched.
 */
using UnityEngine;
using Lanroro;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

namespace Lanroro
{
	public class GameCenterIOS {
		public static string target;
		public static GameCenterConfig config;


		[DllImport("__Internal")]
		public static extern void SetupGameCenter(string targetName, string configString);

		[DllImport("__Internal")]
		public static extern void FetchGameCenterRecords(string leaderboardId, int playerScope, int timeScope);

		public static void SetupGameCenter(string targetName, GameCenterConfig c) {
			target = targetName;
			config = c;

			// The native function takes only strings, so the config is passed to it serialized as
			// JSON.
			SetupGameCenter(target, JsonWriter.Serialize(config));
			Social.localUser.Authenticate((bool success) => {
				// Only a successful authentication is forwarded, so GameCenter gets no message
				// when it fails.
				if (success) {
					GameObject.Find(target).SendMessage("OnGameCenterLogined", success);
				}
			});
		}



		public static string GetPlayerName() {
			return Social.localUser.userName;
		}

		public static void ShowLeaderboardUI() {
			Social.ShowLeaderboardUI();
		}

		public static void ShowAchievementsUI() {
			Social.ShowAchievementsUI();
		}


		public static void ReportScore(string identifier, int score) {

			// The pooled id is a logical key. An id missing from config.leaderboards throws
			// KeyNotFoundException before anything is reported.
			var leaderboardId = config.leaderboards[identifier];

			Social.ReportScore(score, leaderboardId, (bool success) => {
                if (success)
                { 
				    var dict = new Dictionary<string, object>();
				
                    // The reply carries the logical identifier and the requested score, which
                    // OnScoreReported compares with the pool.
                    dict.Add("id", identifier);
				    dict.Add("score", score);
				    GameObject.Find(target).SendMessage("OnScoreReported", dict);
				}
                else
                {
                    GameObject.Find(target).SendMessage("OnScoreReportFailed");
                }
			});
		}

		public static void ReportAchievement(string identifier, float progress){
			
			
			// Uses the same mapping through config.achievements, so missing keys throw
			// KeyNotFoundException.
			var achievementId = config.achievements[identifier];
			
			Social.ReportProgress(achievementId, progress, (bool success) => {
                if (success)
                {
                    var dict = new Dictionary<string, object>();

                    dict.Add("id", identifier);
                    dict.Add("progress", progress);
                    GameObject.Find(target).SendMessage("OnAchievementReported", dict);
                }
                else
                {
                    GameObject.Find(target).SendMessage("OnAchievementReportFailed");
                }
			});
		}

	}
}
