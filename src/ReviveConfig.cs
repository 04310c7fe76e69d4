using System;

public static class ReviveConfig {
	static ReviveSettings mReviveSettings;

	static string mCurrentOptionId;

	// Progress percentage is stored as a number from 0 to 100
	public static float GetMinimumScoreForRevive() {
		int optionIndex = -1;
		if (mCurrentOptionId != null) {
			optionIndex = Array.FindIndex(mReviveSettings.options, 
				(ReviveOption reviveOption) => reviveOption.optionId == mCurrentOptionId);
		}

		if (optionIndex == -1) {
			optionIndex = Array.FindIndex(mReviveSettings.options, 
				(ReviveOption reviveOption) => reviveOption.optionId == mReviveSettings.defaultOption);
		}
		
		// Converts the stored 0 to 100 value to a 0 to 1 fraction, e.g. 40 becomes 0.4.
		return mReviveSettings.options[optionIndex].minimumScoreForRevive / 100f;
	}

	public static void SetReviveSettings(ReviveSettings reviveSettings) {
		mReviveSettings = reviveSettings;
	}

	// To be called when showing the initial popup which is not A/B tested
	public static void UseDefaultOption() {
		mCurrentOptionId = mReviveSettings.defaultOption;
	}

	public static void UseOptionId(string optionId) {
		mCurrentOptionId = optionId; 
	}
}
