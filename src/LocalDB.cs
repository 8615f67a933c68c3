using System;

using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Security.Cryptography;

using Newtonsoft.Json;
using UnityEngine.Networking;
using SQLite;

public class LocalDB {
	string databaseName;
	public bool isAdmin;
	public bool isAnalyst;
	string streamingPath;
	string persistentPath;
	bool gamecenter_authenticated;

	[HideInInspector]
	public string server_url;
	public string user_id = "0";
	public bool isBetaTester = Debug.isDebugBuild;
	public int device_type = 1;
	SQLiteConnection db;
	
	public LocalDB( string databaseName, string user_id, string server_url_in) {
		this.databaseName = databaseName;
		this.user_id = user_id;
		this.server_url = server_url_in;

		streamingPath = string.Format("Assets/StreamingAssets/{0}", databaseName);
		persistentPath = string.Format("{0}/{1}", Application.persistentDataPath, databaseName);

		bool upgrading = false;

		device_type = 2;

		// device type
		// phone:1, tablet:2, desktop:3

#if UNITY_EDITOR
		persistentPath = string.Format ("{0}/{1}", Application.persistentDataPath, databaseName);
#elif UNITY_ANDROID
		persistentPath = Application.persistentDataPath + "/" + databaseName;
		streamingPath = "jar:file://" + Application.dataPath + "!/assets/" + databaseName;
#elif UNITY_IOS
		persistentPath = string.Format("{0}/{1}", Application.persistentDataPath, databaseName);
		streamingPath = string.Format("{0}/{1}", Application.dataPath+"/Raw/", databaseName);
#elif UNITY_WINRT
		persistentPath = string.Format("{0}/{1}", Application.persistentDataPath, databaseName);
		streamingPath = string.Format("{0}/{1}", Application.dataPath+"/streaming-assets/", databaseName);
#endif

		if(File.Exists(streamingPath) || streamingPath.StartsWith("jar:")) {
			if(File.Exists(persistentPath) == false) {
				upgrading = true;
				Debug.Log("LocalDB: db was not in persistentPath, copy now!");

#if UNITY_WINRT
				File.Copy(streamingPath, persistentPath);
#else
				var loadDb = new WWW(streamingPath); 
				while( !loadDb.isDone ) { }
				Debug.Log("LocalDB: db loaded");
				if(loadDb.bytes != null) {
					try {
						// Open the file to write to.
						using(var writeStream = new FileStream(persistentPath, FileMode.Create, FileAccess.Write)) {
							writeStream.Write(loadDb.bytes, 0, loadDb.bytes.Length);
						}
					} catch (Exception) {
					}
				}
				loadDb.Dispose();
#endif
			}
			if(upgrading) {
				// reset last login so player will use the last_streaming-change
				PlayerPrefs.SetString("last_login", GameGlobals.streaming_db_date);
			}
		}

		db = new SQLiteConnection(persistentPath);
		db.CreateTable<Product>();
		db.CreateTable<Level>();
		db.CreateTable<Stage>();
		db.CreateTable<LevelStats>();
		db.CreateTable<LevelSolution>();
		db.CreateTable<app_config>();
		db.CreateTable<Version>();
		
		ExecuteNonQuery("ALTER TABLE Product ADD COLUMN tier INT default 1");
		ExecuteNonQuery("UPDATE product SET tier = 3 WHERE product.pack_name = 'no_ads'");
		ExecuteNonQuery ("UPDATE product SET tier = 1 WHERE product.pack_name = 'pack1'");
		ExecuteNonQuery ("UPDATE product SET tier = 3 WHERE product.pack_name = 'pack2'");
		ExecuteNonQuery ("UPDATE product SET tier = 7 WHERE product.pack_name = 'pack3'");
		ExecuteNonQuery ("UPDATE product SET tier = 9 WHERE product.pack_name = 'pack4'");

	}
	public void SyncLevelsWithStreamingDB() {
	}


	public void SyncLevels( string last_sync ) {
	}

	public void SyncSolutions( string last_sync ) {
		WWWFormWithChecksum fwc = new WWWFormWithChecksum();
	}

	public void SyncStages( string last_sync ) {
	}

	public void SyncProducts( string last_sync ) {}
	
	public void InsertNewLevel(int level_id, int stage_id, float sort_order, int state ) {
		int creator = int.Parse(user_id);
	}
	public void UpdateLevel(int level_id, int stage_id, float sort_order, int creator, string last_change, int state, string leveldata, int uploaded) {
	}
	public void UpdateLevelData(int level_id, string leveldata, int uploaded) {
	}
	public void UpdateSolution(int level_id, string solution, string last_change, int uploaded) {
		db.Execute("DELETE FROM LevelSolution WHERE level_id = ?", level_id);
		db.Insert(new LevelSolution { level_id = level_id, solution = solution, last_change = last_change, uploaded = uploaded });
	}
	public string GetSolution(int level_id) {
		LevelSolution row = db.FindWithQuery<LevelSolution>("SELECT * FROM LevelSolution WHERE level_id = ?", level_id);
		return row == null ? null : row.solution;
	}
	public void UpdateStage(int stage_id, string title, string last_change, int state, int theme_index, string stagedata, int required_score_to_unlock) {
	}
	public int GetStageIDforLevel(int level_id) {
		return 0;
	}
	public int FindNextLevelIDInStage(int level_id, bool checkNextStage) {
		Level level = db.FindWithQuery<Level>("SELECT * FROM Level WHERE id = ?", level_id);
		if(level == null) {
			return 0;
		}
		Level next = db.FindWithQuery<Level>("SELECT * FROM Level WHERE stage_id = ? AND sort_order > ? ORDER BY sort_order LIMIT 1", level.stage_id, level.sort_order);
		if(next == null && checkNextStage) {
			next = db.FindWithQuery<Level>("SELECT * FROM Level WHERE stage_id > ? ORDER BY stage_id, sort_order LIMIT 1", level.stage_id);
		}
		return next == null ? 0 : next.id;
	}

	/// <summary>
	/// The first locked stage that the stored score reaches, 0 when there is none.
	/// </summary>
	public int NextStageWillBeUnlocked() {
		foreach(Stage stage in ReachedStages(PlayerPrefs.GetInt("score", 0))) {
			if(IsStageLocked(stage.id)) {
				return stage.id;
			}
		}
		return 0;
	}

	System.Collections.Generic.List<Stage> ReachedStages(int score) {
		return db.Query<Stage>("SELECT * FROM Stage WHERE required_score_to_unlock <= ? ORDER BY id", score);
	}
	
	public int FindNextLevelByMe(int level_id) {
		return 0;
	}

	public int FindPrevLevelByMe(int level_id) {
		return 0;
	}

	public void SyncAppConfig() {
	}

	public string GetAppConfigString(string prop) {
		app_config config = db.FindWithQuery<app_config>("SELECT * FROM app_config WHERE prop = ?", prop);
		return config == null ? "" : config.val;
	}

	public int GetAppConfigInt(string prop, int defaultValue = 0) {
		app_config config = db.FindWithQuery<app_config>("SELECT * FROM app_config WHERE prop = ?", prop);
		int value;
		return config != null && int.TryParse(config.val, out value) ? value : defaultValue;
	}

	public void ExecuteNonQuery(string query) {
		try {
			db.Execute(query);
		} catch (SQLiteException e) {
			Debug.Log("LocalDB: SQL error: " + e.Message + " in " + query);
		}
	}

	public void ResetDB() {
	}

	/// <summary>
	/// Unlocks the first level of every locked stage that the score reaches.
	/// </summary>
	public void CheckUnlockStages(int playerScore) {
		foreach(Stage stage in ReachedStages(playerScore)) {
			Level first = db.FindWithQuery<Level>("SELECT * FROM Level WHERE stage_id = ? ORDER BY sort_order LIMIT 1", stage.id);
			if(first != null && IsStageLocked(stage.id)) {
				UnlockLevel(first.id);
			}
		}
	}

	public bool IsStageLocked(int stage_id) {
		return db.ExecuteScalar<int>("SELECT COUNT(*) FROM Level JOIN LevelStats ON LevelStats.level_id = Level.id WHERE Level.stage_id = ? AND LevelStats.unlocked = 1", stage_id) == 0;
	}

	LevelStats Stats(int level_id) {
		LevelStats stats = db.FindWithQuery<LevelStats>("SELECT * FROM LevelStats WHERE level_id = ?", level_id);
		if(stats == null) {
			stats = new LevelStats { level_id = level_id };
			db.Insert(stats);
		}
		return stats;
	}

	public void AddTimeSpent(int level_id, float timeSpent) {
		Stats(level_id);
		db.Execute("UPDATE LevelStats SET time_spent = time_spent + ? WHERE level_id = ?", timeSpent, level_id);
	}

	public void DidRestartLevel(int level_id) {
		Stats(level_id);
		db.Execute("UPDATE LevelStats SET restarts = restarts + 1 WHERE level_id = ?", level_id);
	}

	/// <summary>
	/// True only the first time the level is solved.
	/// </summary>
	public bool DidSolveLevel(int level_id) {
		bool firstTime = Stats(level_id).solved == 0;
		db.Execute("UPDATE LevelStats SET solved = 1, solved_times = solved_times + 1 WHERE level_id = ?", level_id);
		return firstTime;
	}

	public void SetLevelStars(int level_id, int stars) {
	}

	public void SetLevelRating(int level_id, int rating) {
	}

	public void UnlockLevel(int level_id, bool upload = true) {
		Stats(level_id);
		db.Execute("UPDATE LevelStats SET unlocked = 1 WHERE level_id = ?", level_id);
	}

	public void LockLevel(int level_id) {
		Stats(level_id);
		db.Execute("UPDATE LevelStats SET unlocked = 0 WHERE level_id = ?", level_id);
	}

	public void UploadLevelStats(LevelStats lvl) {
	}

	public void ReportLevelSkipped(int level_id) {
	}

	public void CheckLevelStatsToUpload() {
	}

	public int GetNumberOfSolvedLevels() {
		return db.ExecuteScalar<int>("SELECT COUNT(*) FROM LevelStats WHERE solved = 1");
	}

	public int FindNextUnsolvedLevel(int current_level_id, bool includeSkipped) {
		return current_level_id;
	}

	public void UnlockAllLevels() {
	}

	public int GetNumberOfStageLevels() {
		return 0;
	}

	public string GetNameOfLevel(int level_id) {
		return "";
	}

	public int GetTotalTimeSpent() {
		return 0;
	}

	public string GetVersion(string name) {
		Version version = db.FindWithQuery<Version>("SELECT * FROM Version WHERE name = ?", name);
		return version == null ? "2019-01-01 00:00:00" : version.last_change;
	}

	public void UpdateVersion(string name, string last_change) {
	}

	public void UpdateLocalization(string key, string language, string val) {
	}

	public void SignIn() {
	}

	void ProcessAuthentication (bool success) {
	}

	public void AlertOkTapped() {
	}

	public void UnlockSolution(int level_id) {
	}

	public void consumeSolution(int amount, int solutions) {
	}

	public void UpdateDeviceToken(string deviceToken) {
	}

	public bool IsUpdateAvailableOnIOS() {return true;}

	public class Version {
		public string name { get; set; }
		public string last_change { get; set; }
	}

	public class LocalizationLanguage {
		public string key { get; set; }
		public string language { get; set; }
		public string val { get; set; }
	}

	public class Level {
		public int id { get; set; }
		public int stage_id { get; set; }
		public float sort_order { get; set; }
		public int creator { get; set; }
		public string last_change { get; set; }
		public int state { get; set; }
		public string leveldata { get; set; }
		public int uploaded { get; set; }

		public override string ToString() {
			return string.Format("[level id: Id={0}, creator={1}]", id, creator);
		}
	}

	public class LevelSolution {
		public int level_id { get; set; }
		public string solution { get; set; }
		public string last_change { get; set; }
		public int uploaded { get; set; }
	}

	public class Stage {
		public int id { get; set; }
		public string title { get; set; }
		public string last_change { get; set; }
		public int state { get; set; }
		public int theme_index { get; set; }
		public string stagedata { get; set; }
		public int required_score_to_unlock { get; set; }

		public override string ToString() {
			return string.Format("[stage id: Id={0}", id);
		}

		public bool NeedToUpdateAppVersion() {
			return true;
		}

		public bool IsReleased() {
			if(Debug.isDebugBuild) {
				return true;
			}
			return SecondsTilRelease() <= 0;
		}

		public int SecondsTilRelease() {
			return 0;
		}
	}

	public class app_config {
		public string prop { get; set; }
		public string val { get; set; }
	}

	public class Product {
		public string pack_name { get; set; }
		public string product_id { get; set; }
		public int solutions { get; set; }
		public int rewarded_video { get; set; }
		public int tier { get; set; }
	}

	public class LevelSum {
		public int levelSum { get; set; }
	}

	public class SpentTimeSum {
		public float spentTimeSum { get; set; }
	}
}
