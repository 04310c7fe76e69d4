using System;

public static class ReviveConfig {
	static ReviveSettings smReviveSettings;

	static string smCurrentOptionId;

	// Progress percentage is stored as a number from 0 to 100
	public static float GetMinimumScoreForRevive() {
		int optionIndex = -1;
		if (smCurrentOptionId != null) {
			optionIndex = Array.FindIndex(smReviveSettings.options, 
				(ReviveOption reviveOption) => reviveOption.optionId == smCurrentOptionId);
		}

		if (optionIndex == -1) {
			optionIndex = Array.FindIndex(smReviveSettings.options, 
				(ReviveOption reviveOption) => reviveOption.optionId == smReviveSettings.defaultOption);
		}
		
		// Converts the stored 0 to 100 value to a 0 to 1 fraction, e.g. 40 becomes 0.4.
		return smReviveSettings.options[optionIndex].minimumScoreForRevive / 100f;
	}

	public static void SetReviveSettings(ReviveSettings reviveSettings) {
		smReviveSettings = reviveSettings;
	}

	// To be called when showing the initial popup which is not A/B tested
	public static void UseDefaultOption() {
		smCurrentOptionId = smReviveSettings.defaultOption;
	}

	public static void UseOptionId(string optionId) {
		smCurrentOptionId = optionId; 
	}
}
