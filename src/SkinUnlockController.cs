/*
 * Unlocks skins when gameplay statistics or level completion cross fixed thresholds. Awake
 * subscribes through Statistics.Instance, so that singleton has to be set before this component
 * wakes, and Init must be called with the scene to hear level completion. Repeat triggers do no
 * harm since UnlockSkin ignores skins already unlocked.
 */
using UnityEngine;

public class SkinUnlockController : MonoBehaviour {
	private void Awake() {
		Statistics.Instance.OnDaysPlayedInARowChanged += OnDaysPlayedInARowChanged;
		Statistics.Instance.OnReviveCountChanged += OnReviveCountChanged;
		Statistics.Instance.OnTotalDeathCountChanged += OnTotalDeathCountChanged;
		Statistics.Instance.OnDeathsByProjectileChanged += OnDeathsByProjectileChanged;
		Statistics.Instance.OnDeathsByTriangleInCurrentSessionChanged +=
				OnDeathsByTriangleInCurrentSessionChanged;
		Statistics.Instance.OnDeathsByLevelChanged += OnDeathsByLevelChanged;
		Statistics.Instance.OnSkinPlayCountChanged += OnSkinPlayCountChanged;
		Statistics.Instance.OnLevelsPassedTodayChanged += OnLevelsPassedTodayChanged;
	}
	
	public void Init(Scene scene) {
		scene.GetObject<LevelProgress>().OnComplete += OnLevelComplete;
	}
	
	//--- Event receivers ---//

	private void OnDaysPlayedInARowChanged(int daysPlayedInARow) {
		// Only exact streaks of 2 and 3 unlock; longer streaks unlock nothing here.
		if (daysPlayedInARow == 2) {
			SkinState.UnlockSkin(Skin.Unicorn);
		} else if (daysPlayedInARow == 3) {
			SkinState.UnlockSkin(Skin.Lucifer);
		}
	}
	
	private void OnReviveCountChanged(int reviveCount) {
		if (reviveCount >= 10) {
			SkinState.UnlockSkin(Skin.Angel);
		}
	}
	
	private void OnTotalDeathCountChanged(int totalDeathCount) {
		if (totalDeathCount >= 20) {
			SkinState.UnlockSkin(Skin.Scream);
		}
		
		// Both checks run, so a count of 200 or more also retries the first unlock.
		if (totalDeathCount >= 200) {
			SkinState.UnlockSkin(Skin.ScreamNinja);
		}
	}

	private void OnDeathsByProjectileChanged(int deathsByProjectile) {
		if (deathsByProjectile >= 20) {
			SkinState.UnlockSkin(Skin.Cowboy);
		}
	}
	
	private void OnDeathsByTriangleInCurrentSessionChanged(int deathsByTriangleInCurrentSession) {
		// The same skin can also come from the two-day streak above.
		if (deathsByTriangleInCurrentSession >= 15) {
			SkinState.UnlockSkin(Skin.Unicorn);
		}
	}
	
	/// <summary>
	/// Any one level reaching 5 deaths is enough; which level does not matter.
	/// </summary>
	private void OnDeathsByLevelChanged(int deaths, int levelIndex) {
		if (deaths >= 5) {
			SkinState.UnlockSkin(Skin.SkeletMan);
		}
	}
	
	private void OnSkinPlayCountChanged(int skinsPlayedCount) {
		if (skinsPlayedCount >= 4) {
			SkinState.UnlockSkin(Skin.Fashionista);
		}
	}
	
	private void OnLevelsPassedTodayChanged(int levelsPassedToday) {
		if (levelsPassedToday >= 5) {
			SkinState.UnlockSkin(Skin.Ninja);
		}

		if (levelsPassedToday >= 15) {
			SkinState.UnlockSkin(Skin.BlueNinja);
		}
	}
	
	private void OnLevelComplete(int levelIndex) {
		// The index is shifted by 2 before comparing, so 17 is reached at index 15 and 69 at index
		// 67.
		levelIndex += 2;
		
		if (levelIndex >= 17) {
			SkinState.UnlockSkin(Skin.PotusStick);
		}
		
		if (levelIndex >= 69) {
			SkinState.UnlockSkin(Skin.StickyMinaj);
		}
	}
}
