// Stand-in for the sign-in and achievements service: SignIn always succeeds, and an unlocked
// achievement is only logged and marked under the pref key it comes with.
using System;
using UnityEngine;

public class SocialAchievementsService {
    private static readonly SocialAchievementsService smInstance = new SocialAchievementsService();

    public event Action OnLoggedIn;

    public static SocialAchievementsService Instance {
        get { return smInstance; }
    }

    public void SignIn() {
        Debug.Log("Signed in");
        if (OnLoggedIn != null) {
            OnLoggedIn();
        }
    }

    public void UnlockAchievement(string achievementKey, float progress, string prefKey) {
        PlayerPrefs.SetInt(prefKey, 1);
        Debug.Log("Achievement unlocked: " + achievementKey);
    }
}
