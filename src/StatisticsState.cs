/*
 * Gathers player statistics into one serializable record saved as JSON in PlayerPrefs, plus a
 * triangle-death count kept only in memory for the session. Awake registers the singleton and
 * loads saved data; Init then subscribes to level completion, level start and player kill events
 * and updates the day streak. Each counter property ignores unchanged values, saves (except the
 * session count) and raises its event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
class StatisticsData {
	/// <summary>
	/// A fresh record counts the first day as a streak of 1.
	/// </summary>
	public int daysPlayedInARow = 1;
	public string lastDatePlayed = string.Empty;
	public int skinsPlayedCount = 0;
	public int reviveCount = 0;
	public int totalDeathCount = 0;
	public int deathsByProjectile = 0;
	public List<int> deathsByLevel = new List<int>();
	public int levelsPassedToday = 0;
	public List<string> playedSkins = new List<string>();
}

public class Statistics : MonoBehaviour {
	private StatisticsData mData = new StatisticsData();

	private LevelProgress mLevelProgress;
	private GameRunController mGameRunController;
	private KillSystem mKillSystem;

	const string STATISTICS_KEY = "statistics";
	static Statistics smInstance;

	/// <summary>
	/// Not part of the saved record, so it starts at 0 whenever this component is created.
	/// </summary>
	private int mDeathsByTriangleInCurrentSession = 0;

	public event Action<int> OnDaysPlayedInARowChanged;
	public event Action<int> OnSkinPlayCountChanged;
	public event Action<int> OnReviveCountChanged;
	public event Action<int> OnTotalDeathCountChanged;
	public event Action<int> OnDeathsByProjectileChanged;
	public event Action<int> OnDeathsByTriangleInCurrentSessionChanged;
	public event Action<int> OnLevelsPassedTodayChanged;
	public event Action<int, int> OnDeathsByLevelChanged;

	public int DaysPlayedInARow {
		get {
			return mData.daysPlayedInARow;
		}
		private set {
			if (mData.daysPlayedInARow == value) {
				return;
			}
			mData.daysPlayedInARow = value;
			Save();

			if (OnDaysPlayedInARowChanged != null) {
				OnDaysPlayedInARowChanged(value);
			}
		}
	}

	public int ReviveCount {
		get {
			return mData.reviveCount;
		}
		private set {
			if (mData.reviveCount == value) {
				return;
			}
			mData.reviveCount = value;
			Save();

			if (OnReviveCountChanged != null) {
				OnReviveCountChanged(value);
			}
		}
	}

	public int TotalDeathCount {
		get {
			return mData.totalDeathCount;
		}
		private set {
			if (mData.totalDeathCount == value) {
				return;
			}
			mData.totalDeathCount = value;
			Save();

			if (OnTotalDeathCountChanged != null) {
				OnTotalDeathCountChanged(value);
			}
		}
	}

	public int DeathsByProjectile {
		get {
			return mData.deathsByProjectile;
		}
		private set {
			if (mData.deathsByProjectile == value) {
				return;
			}
			mData.deathsByProjectile = value;
			Save();

			if (OnDeathsByProjectileChanged != null) {
				OnDeathsByProjectileChanged(value);
			}
		}
	}

	public int DeathsByTriangleInCurrentSession {
		get {
			return mDeathsByTriangleInCurrentSession;
		}
		private set {
			if (mDeathsByTriangleInCurrentSession == value) {
				return;
			}
			mDeathsByTriangleInCurrentSession = value;

			if (OnDeathsByTriangleInCurrentSessionChanged != null) {
				OnDeathsByTriangleInCurrentSessionChanged(value);
			}
		}
	}

	public int LevelsPassedToday {
		get {
			return mData.levelsPassedToday;
		}
		private set {
			if (mData.levelsPassedToday == value) {
				return;
			}
			mData.levelsPassedToday = value;
			Save();

			if (OnLevelsPassedTodayChanged != null) {
				OnLevelsPassedTodayChanged(value);
			}
		}
	}

	public int SkinsPlayedCount {
		get {
			return mData.skinsPlayedCount;
		}
		private set {
			if (mData.skinsPlayedCount == value) {
				return;
			}
			mData.skinsPlayedCount = value;
			Save();

			if (OnSkinPlayCountChanged != null) {
				OnSkinPlayCountChanged(value);
			}
		}
	}

	private DateTime LastDatePlayed {
		get {
			DateTime date;
			// An empty or unparseable stored date reads as now, so a first run sees zero elapsed
			// days.
			if (DateTime.TryParse(mData.lastDatePlayed, out date)) {
				return date;
			} else {
				return DateTime.Now;
			}
		}
		set {
			// Written with DateTime's default text form, which TryParse reads back under the same
			// current culture.
			mData.lastDatePlayed = value.ToString();
			Save();
		}
	}

	public void Init(Scene scene) {
		mLevelProgress = scene.GetObject<LevelProgress>();
		mGameRunController = scene.GetObject<GameRunController>();
		mKillSystem = scene.GetSystem<KillSystem>();
		mLevelProgress.OnComplete += OnLevelComplete;
		mGameRunController.OnLevelStarted += OnLevelStarted;
		mKillSystem.OnPlayerKilled += OnPlayerKilled;
		UpdateSessionParameters();
	}

	public void Save() {
		string json = JsonUtility.ToJson(mData);
		PlayerPrefs.SetString(STATISTICS_KEY, json);
	}

	public static Statistics Instance {
		get {
			return smInstance;
		}
	}

	private void Awake() {
		smInstance = this;

		// If parsing throws, the record created by the field initializer stays in place with its
		// defaults.
		try {
			string serializedStatistics = PlayerPrefs.GetString(STATISTICS_KEY, "{}");
			if (serializedStatistics != null) {
				mData = JsonUtility.FromJson<StatisticsData>(serializedStatistics);
			}
		} catch (Exception) {
			// Failed to deserialize, become a newbie again
		}
	}

	private void UpdateSessionParameters() {
		DateTime now = DateTime.Now;

		// Whole calendar days since the last session: last played two days ago gives 2 and resets
		// the streak to 1, yesterday gives 1 and extends it, today gives 0 and leaves it.
		int additionalDaysPlayed = (now.Date - LastDatePlayed.Date).Days;

		// The new date is saved right away, since the difference has already been taken.
		LastDatePlayed = now;
		
		if (additionalDaysPlayed > 1) {
			DaysPlayedInARow = 1;
		} else if (additionalDaysPlayed == 1) {
			DaysPlayedInARow++;
		}
		
		// Any new calendar day also resets the count of levels passed today.
		if (additionalDaysPlayed > 0)
		{
			LevelsPassedToday = 0;
		}
	}

	//--- Event listeners ---//

	private void OnLevelStarted(LevelMode levelMode) {
		if (levelMode == LevelMode.Revive) {
			ReviveCount++;
		}

		var currentSkin = SkinState.CurrentSkin.ToString();
		// A skin counts toward SkinsPlayedCount only the first time a level starts with it; the
		// list is saved before the counter setter saves again.
		var playedSkinsIndex = mData.playedSkins.IndexOf(currentSkin);

		if (playedSkinsIndex == -1) {
			mData.playedSkins.Add(currentSkin);
			Save();
			SkinsPlayedCount++;
		}
	}

	private void OnLevelComplete(int levelIndex) {
		LevelsPassedToday++;
	}

	private void OnPlayerKilled(PlayerDeathInfo playerDeathInfo) {
		TotalDeathCount++;

		// Projectile deaths go to the saved counter, triangle deaths to the session-only one.
		if (playerDeathInfo.obstacleType == EntityType.Projectile) {
			DeathsByProjectile++;
		} else if (playerDeathInfo.obstacleType == EntityType.Triangle) {
			DeathsByTriangleInCurrentSession++;
		}
		
		// Deaths are charged to the level stored as current in ProfileState.
		IncreaseDeathCountForLevel(ProfileState.CurrentLevel);
	}

	private void IncreaseDeathCountForLevel(int levelIndex) {
		Utils.ResizeUpwards(ref mData.deathsByLevel, levelIndex + 1);
		mData.deathsByLevel[levelIndex]++;

		// Unlike the counter setters this calls no Save, so the per-level count reaches storage
		// only with the next save made elsewhere.
		if (OnDeathsByLevelChanged != null) {
			OnDeathsByLevelChanged(mData.deathsByLevel[levelIndex], levelIndex);
		}
	}

	private int GetDeathCountForLevel(int levelIndex) {
		// Levels past the end of the list read as 0 deaths.
		if (levelIndex < mData.deathsByLevel.Count) {
			return mData.deathsByLevel[levelIndex];
		}
		return 0;
	}
}
