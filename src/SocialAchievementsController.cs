/*
 * Unlocks five level-based achievements through SocialAchievementsService, using three parallel
 * arrays for the service key, the PlayerPrefs key and the required level. Checks run on each level
 * completion, after login, and once in Init with the best level; an achievement whose PlayerPrefs
 * key already exists is skipped.
 */
using UnityEngine;

public class SocialAchievementsController : MonoBehaviour {
	private readonly string[] achievementKeys = {
		"ACHIEVEMENT_ID_BASE_RUN",
		"ACHIEVEMENT_ID_KEEP_RUNNING",
		"ACHIEVEMENT_ID_RUN_WILD",
		"ACHIEVEMENT_ID_RUNNER_UP",
		"ACHIEVEMENT_ID_RUN_FOR_YOUR_LIFE"
	};

	private readonly string[] achievementPrefKeys = {
		"baseRunAchievement",
		"keepRunningAchievement",
		"runWildAchievement",
		"runnerUpAchievement",
		"runForYourLifeAchievement"
	};

	private readonly int[] achievementLevelRequired = {
		2,
		10,
		20,
		42,
		81
	};

	public void Init(Scene scene) {
        scene.GetObject<LevelProgress>().OnComplete += OnLevelComplete;
        SocialAchievementsService.Instance.OnLoggedIn += OnLoggedIn;
        OnLevelComplete(ProfileState.BestLevel);
    }

    private void OnLevelComplete(int levelIndex) {
    	CheckLevelCompleteAchievement(SocialAchievementType.BASE_RUN, levelIndex);
    	CheckLevelCompleteAchievement(SocialAchievementType.KEEP_RUNNING, levelIndex);
    	CheckLevelCompleteAchievement(SocialAchievementType.RUN_WILD, levelIndex);
    	CheckLevelCompleteAchievement(SocialAchievementType.RUNNER_UP, levelIndex);
    	CheckLevelCompleteAchievement(SocialAchievementType.RUN_FOR_YOUR_LIFE, levelIndex);
    }

    private void CheckLevelCompleteAchievement(SocialAchievementType type, int level) {
    	string prefKey = GetAchievementPrefKey(type);
    	// A level index of at least the required value minus one counts, so the first entry, 2, is
    	// met at index 1 and the last, 81, at index 80.
    	if (!PlayerPrefs.HasKey(prefKey) && level >= (GetAchievementLevelRequired(type) - 1)) {
    		UnlockAchievement(GetAchievementKey(type), 100f, prefKey);
    	}
    }

    private void UnlockAchievement(string achievementKey, float progress, string prefKey) {
    	SocialAchievementsService.Instance.UnlockAchievement(achievementKey, progress, prefKey);
    }

    private void OnLoggedIn() {
    	OnLevelComplete(ProfileState.BestLevel);
    }

    private int GetAchievementIndex(SocialAchievementType type) {
    	// Type value 1 maps to the first array entry, so type values must run from 1 to 5 in the
    	// arrays' order to stay in range.
    	return ((int) type) - 1;
    }

    private string GetAchievementKey(SocialAchievementType type) {
    	return achievementKeys[GetAchievementIndex(type)];
    }

    private string GetAchievementPrefKey(SocialAchievementType type) {
    	return achievementPrefKeys[GetAchievementIndex(type)];
    }

    private int GetAchievementLevelRequired(SocialAchievementType type) {
    	return achievementLevelRequired[GetAchievementIndex(type)];
    }
}
