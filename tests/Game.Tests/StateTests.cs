/*
 * Exercises the game's static profile, rate-us, revive and skin state directly, without loading a
 * scene. Every test starts from emptied prefs and a reset engine, because this state is static and
 * shared by all tests. Event handlers are added and removed within a single test, so their counts
 * only see that test's changes.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StateTests {
    /// <summary>
    /// xUnit builds a new instance for each test, so this constructor clears prefs and the engine
    /// before every one.
    /// </summary>
    public StateTests() {
        PlayerPrefs.SetPath(null);
        PlayerPrefs.DeleteAll();
        Engine.Reset();
    }

    [Fact]
    public void BestLevelFollowsTheCurrentLevelUpOnly() {
        int current = 0, best = 0;
        Action onCurrent = () => current++, onBest = () => best++;
        ProfileState.OnCurrentLevelChanged += onCurrent;
        ProfileState.OnBestLevelChanged += onBest;
        Assert.Equal(0, ProfileState.CurrentLevel);
        Assert.Equal(0, ProfileState.BestLevel);
        ProfileState.CurrentLevel = 3;
        ProfileState.CurrentLevel = 3;
        // Setting 3 twice raises each event once, so events fire only when the value actually
        // changes.
        Assert.Equal((3, 1, 1), (ProfileState.BestLevel, current, best));
        ProfileState.CurrentLevel = 1;
        // Dropping to 1 raises the current-level event again but leaves the best level at 3.
        Assert.Equal((1, 3, 2, 1), (ProfileState.CurrentLevel, ProfileState.BestLevel, current, best));
        ProfileState.OnCurrentLevelChanged -= onCurrent;
        ProfileState.OnBestLevelChanged -= onBest;
    }

    [Fact]
    public void RateUsNeedsLevelSixAndThreeMinutesOnce() {
        // The shown-this-session flag is static and never reset, so it is set last.
        ProfileState.BestLevel = 6;
        Engine.Step(179.5f);
        Assert.False(RateUsState.IsEligibleForRateUs());
        // Together with the earlier step, this adds up to 180 seconds, which passes the check
        // where 179.5 did not.
        Engine.Step(0.5f);
        Assert.True(RateUsState.IsEligibleForRateUs());
        ProfileState.BestLevel = 5;
        Assert.False(RateUsState.IsEligibleForRateUs());
        ProfileState.BestLevel = 6;
        RateUsState.MarkRateGiven();
        Assert.False(RateUsState.IsEligibleForRateUs());
        // Clearing prefs removes the rate-given mark, so only the session flag can block the next
        // check.
        PlayerPrefs.DeleteAll();
        ProfileState.BestLevel = 6;
        RateUsState.MarkRateUsShownThisSession();
        Assert.False(RateUsState.IsEligibleForRateUs());
        Engine.Reset();
    }

    [Theory]
    [InlineData("high", 0.4f)]
    [InlineData("unknown", 0.25f)]
    [InlineData(null, 0.25f)]
    public void ReviveThresholdComesFromTheChosenOption(string optionId, float expected) {
        ReviveConfig.SetReviveSettings(new ReviveSettings {
            defaultOption = "low",
            options = new[] {
                new ReviveOption { optionId = "high", minimumScoreForRevive = 40 },
                new ReviveOption { optionId = "low", minimumScoreForRevive = 25 }
            }
        });
        // Unknown and null ids fall back to the default "low" option; 40 and 25 come back as 0.4
        // and 0.25.
        ReviveConfig.UseOptionId(optionId);
        Assert.Equal(expected, ReviveConfig.GetMinimumScoreForRevive());
    }

    [Fact]
    public void UnlockingASkinSavesItAndNotifiesOnce() {
        // Skins unlocked by other tests stay unlocked for the run; take one still locked.
        Skin skin = Enum.GetValues<Skin>().First(s => !SkinState.IsSkinUnlocked(s));
        int unlocked = 0;
        Action<Skin> onUnlocked = s => unlocked++;
        SkinState.OnSkinUnlocked += onUnlocked;
        SkinState.UnlockSkin(skin);
        Assert.Equal(skin, SkinState.PendingSkin);
        Assert.True(SkinState.HasUnseenSkins);
        Assert.Contains("\"" + skin + "\"", PlayerPrefs.GetString("unlockedSkins"));
        SkinState.ResetPendingSkin();
        SkinState.MarkAllSkinsSeen();
        // Unlocking an already unlocked skin sets no pending skin and raises no event, so the
        // count stays 1.
        SkinState.UnlockSkin(skin);
        Assert.Null(SkinState.PendingSkin);
        Assert.False(SkinState.HasUnseenSkins);
        Assert.Equal(1, unlocked);
        SkinState.OnSkinUnlocked -= onUnlocked;
    }
}
