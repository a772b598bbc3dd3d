/*
 * Queues score and achievement reports in gcpool.bin and sends them one at a time to a backend:
 * GameCenterIOS on iPhone, GameCenterDefault elsewhere. The backend replies by SendMessage to the
 * object named targetName. Each reply handler drops an acknowledged entry and flushes the next
 * one. Fetched leaderboard records are cached in gccache.bin under a key built from leaderboard,
 * player scope and time scope. Initialise must run before any other static member here, because
 * poolFile and cacheFile stay null until then.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;


namespace Lanroro
{
	public class GameCenterCache
	{
		public Dictionary<string, GameCenterRecord> records;
		public string playerName;
	}
	public class GameCenterRecord
	{
		public int rank;
		public int totalplayers;
		public int score;
		public string leaderboard;
		public int timescope;
		public int playerscope;

		/// <summary>
		/// Rank 1 maps to 1.0. For example, rank 51 of 100 gives 1 - 50/100 = 0.5. With
		/// totalplayers 0, the float division gives NaN or infinity.
		/// </summary>
		public float GetRankPercent() {
			return 1 - (rank - 1) * 1.0f / totalplayers;
		}
	}
	public class ScoreRecord
	{
		public string id;
		public int score;
	}
	public class AchievementRecord
	{
		public string id;
		public float progress;
	}
	/// <summary>
	/// Holds reports awaiting acknowledgement. An entry leaves only after its backend confirms the
	/// same value.
	/// </summary>
	public class GameCenterPool
	{
		public List<ScoreRecord> scores;
		public List<AchievementRecord> achievements;
	}

	public class GameCenterConfig
	{
		public Dictionary<string, string> leaderboards;
		public Dictionary<string, string> achievements;
	}

	public class GameCenter : MonoBehaviour {

		public static Dictionary<string, GameCenterRecord> records = new Dictionary<string, GameCenterRecord>();

        public static event System.Action<GameCenterRecord> onGameCenterRecordFetched;
        public static event System.Action<bool> onGameCenterLogined;


		public static string targetName = "LanroroGameCenter";

		public static GameCenterConfig config;

		public static SecurityFile<GameCenterPool> poolFile;
		public static SecurityFile<GameCenterCache> cacheFile;

		/// <summary>
		/// True while a report is in flight. FlushReports sends nothing while it is set, and the
		/// reply handlers clear it.
		/// </summary>
		public static bool reporting;
		public static bool logined;

		/// <summary>
		/// Allows one leaderboard fetch at a time. Only OnGameCenterRecordFetched clears it.
		/// </summary>
		private static bool fetchingRecord = false;
		private static bool initialised = false;




		public static void Initialise() {
			if (initialised) return;
			initialised = true;


			// The config comes from bundled resources only, because the persist source is
			// disabled.
			config = Common.LoadConfig<GameCenterConfig>("gamecenter", false, true);


			if (GameObject.Find(targetName) == null) {
				new GameObject(targetName, typeof(GameCenter));
			}
			
			// The backend answers by SendMessage to the object named targetName, which is why that
			// object is created first.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				GameCenterIOS.SetupGameCenter(targetName, config);
			else
				GameCenterDefault.SetupGameCenter(targetName, config);


			poolFile = new SecurityFile<GameCenterPool>("gcpool.bin");
			// Null lists from a new or empty file are replaced, so later Add and foreach calls
			// need no checks.
			if (poolFile.content.scores == null) {
				poolFile.content.scores = new List<ScoreRecord>();
			}
			if (poolFile.content.achievements == null) {
				poolFile.content.achievements = new List<AchievementRecord>();
			}

			cacheFile = new SecurityFile<GameCenterCache>("gccache.bin");
			if (cacheFile.content.records == null) {
				cacheFile.content.records = new Dictionary<string, GameCenterRecord>();
			}

		}

		public static string GetPlayerName() {
			return cacheFile.content.playerName;
		}

		public static void ShowLeaderboardUI() {
			GameCenterIOS.ShowLeaderboardUI();
		}

		public static void ShowAchievementsUI() {
			GameCenterIOS.ShowAchievementsUI();
		}

		/// <summary>
		/// Keeps the pending value where higher is better. With 120 pending, a report of 100 leaves
		/// 120 and a report of 150 replaces it. The flush runs either way.
		/// </summary>
		public static void ReportAscScore(string leaderboardId, int score) {

			var record = GetPoolScore(leaderboardId);
			if (record != null) {
				if (record.score < score) {
					record.score = score;
					poolFile.Save();
				}
			} else {
				record = new ScoreRecord();
				record.id = leaderboardId;
				record.score = score;

				poolFile.content.scores.Add(record);
				poolFile.Save();
			}


			FlushReports();

		}

		/// <summary>
		/// Works like ReportAscScore but lower is better. With 30 pending, a report of 25 stores
		/// 25.
		/// </summary>
		public static void ReportDescScore(string leaderboardId, int score) {

			var record = GetPoolScore(leaderboardId);
			if (record != null) {
				if (record.score > score) {
					record.score = score;
					poolFile.Save();
				}
			} else {
				record = new ScoreRecord();
				record.id = leaderboardId;
				record.score = score;
				
				poolFile.content.scores.Add(record);
				poolFile.Save();
			}

			
			FlushReports();
			
		}

		/// <summary>
		/// Progress in the pool only rises, so a value lower than the pending one is ignored.
		/// </summary>
		public static void ReportAchievment(string achievementId, float progress) {

			var record = GetPoolAchievement(achievementId);
			if (record != null) {
				if (record.progress < progress) {
					record.progress = progress;
					poolFile.Save();
				}
			} else {
				record = new AchievementRecord();
				record.id = achievementId;
				record.progress = progress;
				
				poolFile.content.achievements.Add(record);
				poolFile.Save();
			}
			
			
			FlushReports();
			
		}

		public static void FlushReports() {
			if (reporting) {
				return;
			}
			// The return inside each loop means only the first pending score is sent. Achievements
			// go out only once no scores remain, and the next item is sent from the reply handler.
			foreach (var score in poolFile.content.scores) {
				if (Application.platform == RuntimePlatform.IPhonePlayer)
					GameCenterIOS.ReportScore(score.id, score.score);
				else
					GameCenterDefault.ReportScore(score.id, score.score);
				reporting = true;
				return;
			}
			foreach (var achievement in poolFile.content.achievements) {
				if (Application.platform == RuntimePlatform.IPhonePlayer)
					GameCenterIOS.ReportAchievement(achievement.id, achievement.progress);
				else
					GameCenterDefault.ReportAchievement(achievement.id, achievement.progress);
				reporting = true;
				return;
			}

		}

		static string GetLeaderboardKey(string leaderboardId, int playerScope, int timeScope) {
			// Example: ("best", 0, 1) gives "best_0_1". The fetch handler rebuilds this key from
			// the record's own fields, so those fields must match the fetch arguments.
			return string.Format("{0}_{1}_{2}", leaderboardId, playerScope, timeScope);
		}

		/// <summary>
		/// Returns false without a request when a fetch is already pending. The result arrives
		/// later through OnGameCenterRecordFetched and the onGameCenterRecordFetched event.
		/// </summary>
		public static bool FetchGameCenterRecords(string leaderboardId, int playerScope, int timeScope) {

			if (fetchingRecord) {
				return false;
			}

			fetchingRecord = true;
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				GameCenterIOS.FetchGameCenterRecords(leaderboardId, playerScope, timeScope);
			else
				GameCenterDefault.FetchGameCenterRecords(leaderboardId, playerScope, timeScope);
			return true;
		}

		/// <summary>
		/// Reads only the persisted cache. FetchGameCenterRecords refreshes it.
		/// </summary>
		public static GameCenterRecord GetGameCenterRecord(string leaderboardId, int playerScope, int timeScope) {
			GameCenterRecord record = null;
			if (cacheFile.content.records.TryGetValue(GetLeaderboardKey(leaderboardId, playerScope, timeScope), out record)) {
				return record;
			}
			return null;
		}

		public static AchievementRecord GetPoolAchievement(string identifier)
		{
			foreach (var record in poolFile.content.achievements)
			{
				if (record.id == identifier)
				{
					return record;
				}
			}
			return null;
		}

		public static ScoreRecord GetPoolScore(string identifier)
		{
			foreach (var record in poolFile.content.scores)
			{
				if (record.id == identifier)
				{
					return record;
				}
			}
			return null;
		}

		/// <summary>
		/// This and the handlers below are called by name through SendMessage, so renaming any of
		/// them stops replies arriving. A successful login stores the player name, and every call
		/// retries queued reports.
		/// </summary>
		private void OnGameCenterLogined(bool success) {
			logined = success;
			if (success) {
				cacheFile.content.playerName = GameCenterIOS.GetPlayerName();
				cacheFile.Save();
			}
            if (onGameCenterLogined != null)
            {
                onGameCenterLogined(success);
            }
			FlushReports();
		}
		
		private void OnGameCenterRecordFetched(string recordString) {
			fetchingRecord = false;
			// A null record is still passed to listeners, who must handle it.
			var record = JsonReader.Deserialize<GameCenterRecord>(recordString);
			if (record != null) {
                var key = GetLeaderboardKey(record.leaderboard, record.playerscope, record.timescope);
                cacheFile.content.records[key] = record;
                cacheFile.Save();
            }

            if (onGameCenterRecordFetched != null)
            {
                onGameCenterRecordFetched(record);
            }
		}

		private void OnScoreReported(Dictionary<string, object> dict) {
			reporting = false;
			if (dict == null) {
				Debug.Log("Report Fail");
			} else {
				Debug.Log("Report Success");
			}
			// On failure the entry stays and no flush follows, so it is retried on the next report
			// or login.
			if (dict == null) {
				return;
			}
			var record = GetPoolScore((string)dict["id"]);
			// The entry is removed only if the pool still holds the reported value, so a better
			// score queued meanwhile stays and is sent next. The cast needs an int boxed in the
			// dictionary, which both backends supply.
			if (record != null && record.score == (int)dict["score"]) {
				poolFile.content.scores.Remove(record);
				poolFile.Save();
			}

			FlushReports();
		}

		private void OnScoreReportFailed() {
			OnScoreReported(null);
		}
		
		private void OnAchievementReported(Dictionary<string, object> dict) {
			reporting = false;
			if (dict == null) {
				return;
			}
			var record = GetPoolAchievement((string)dict["id"]);
			// Approximately keeps float rounding from defeating the match on progress.
			if (record != null && Mathf.Approximately(record.progress, (float)dict["progress"])) {
				poolFile.content.achievements.Remove(record);
				poolFile.Save();
			}
			
			FlushReports();
		}
		
		private void OnAchievementReportFailed() {
			OnAchievementReported(null);
		}


		void Awake() {
			// Renaming the object lets GameObject.Find(targetName) in the backends locate it even
			// when it was placed in a scene.
			name = targetName;

			if (!initialised) {
				Initialise();
			}
		}
	}
}
