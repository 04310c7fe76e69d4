/*
 * ScreenTests drives the popups, the revive countdown, the narrative view and the skins pager
 * through Commands presses, taps, drags and frame waits, and checks game state, shown objects and
 * recorded sounds. Sounds and button clicks reach the static smHeard list through handlers added
 * once in the static constructor. Each test's instance constructor empties that list, since xUnit
 * builds a new instance per test. TestSceneTests loads the separate test scene, works it by clicks
 * at fixed screen points, and reads back the runner's animator parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : SceneTest {
    // Sounds and button click locations, in order.
    private static readonly List<string> smHeard = new List<string>();

    /// <summary>
    /// The static events get one handler each for the whole run; subscribing per instance would add
    /// another handler for every test and record each sound several times.
    /// </summary>
    static ScreenTests() {
        AudioSource.OnPlayed += (source, clip) => smHeard.Add(clip.name);
        UiEventDispatcher.OnButtonClick += click => smHeard.Add(click.location);
    }

    public ScreenTests() {
        smHeard.Clear();
    }

    private GameState State => GameScene.Get<GameController>("GameController").State;
    private GameObject Revive => GameScene.Find("RevivePopup");
    /// <summary>
    /// Read fresh on each access, so a saved copy shows whether the runner has moved since.
    /// </summary>
    private Vector3 Runner => GameScene.Find("Entities").transform.Find("Runner(Clone)").position;

    // Starts level 2, whose runner dies on the triangle after about a second, and runs until a
    // popup opens or the level has failed.
    private void Die(bool withProgress) {
        ProfileState.CurrentLevel = 1;
        Commands.Tap();
        if (withProgress) {
            // The span 3..5 is 2 radians, about 0.32 of the ring, and with it the death opens the
            // revive popup.
            Scene.GetObject<LevelProgress>().AddSpan(3, 5);
        }
        // Stops on the first frame that any popup is active, with 200 frames as the cap when none
        // opens.
        for (int i = 0; i < 200 && !GameScene.Popups.Any(popup => popup.activeSelf); ++i) {
            Commands.Wait(1);
        }
    }

    [Fact]
    public void PopupsFreezePlayUntilTheLastOneCloses() {
        ProfileState.CurrentLevel = 1;
        Commands.Tap();
        Commands.Press("PopupManager", "OpenPopup", "Menu");
        Commands.Press("PopupManager", "OpenPopup", "Credits");
        var runner = Runner;
        Commands.Press("CreditsPopup", "OnCloseButtonClicked");
        Commands.Wait(10);
        // Closing the credits left the menu open, and while it is open the runner stays put across
        // 10 frames; the vector comparison allows a tiny difference.
        Assert.True(GameScene.Find("MenuPopup").activeSelf && runner == Runner);
        Commands.Press("PopupManager", "ClosePopup");
        // Closing the last popup lets play run again, so the runner has moved.
        Assert.True(runner != Runner);
    }

    [Fact]
    public void ATapOnAnOpenPopupDoesNotStartTheLevel() {
        Commands.Press("PopupManager", "OpenPopup", "Credits");
        // With a popup open, the tap does not start the level; once the popup closes, the same tap
        // does.
        Commands.Tap();
        Assert.Equal(GameState.Title, State);
        Commands.Press("CreditsPopup", "OnCloseButtonClicked");
        Commands.Tap();
        Assert.Equal(GameState.InGame, State);
    }

    [Theory]
    [InlineData(Popup.Credits, "creditsPopup")]
    [InlineData(Popup.Tutorial, "tutorialPopup")]
    [InlineData(Popup.RestoreSuccessful, "restorePopup")]
    [InlineData(Popup.NoInternet, "noInternetPopup")]
    public void CloseButtonsCloseTheTopPopupWithSoundAndClick(Popup popup, string location) {
        PopupManager.Instance.OpenPopup(Popup.Menu);
        PopupManager.Instance.OpenPopup(popup);
        // The object to press is the location with its first letter capitalised, so "creditsPopup"
        // presses CreditsPopup.
        Commands.Press(char.ToUpper(location[0]) + location.Substring(1), "OnCloseButtonClicked");
        // Exactly the button sound and then the click location are recorded, and only the menu
        // beneath stays shown.
        Assert.Equal(new[] { "ButtonPress", location }, smHeard);
        Assert.Equal(new[] { "MenuPopup" }, GameScene.Popups.Where(shown => shown.activeSelf).Select(shown => shown.name));
    }

    [Fact]
    public void RevivePopupCountsDownAndRevivesOnceWhereTheRunnerDied() {
        Settings.IsVibrationEnabled = false;
        Die(true);
        Assert.DoesNotContain("Vibrate", mHeard);
        var text = Revive.GetComponentInChildren<Text>();
        var fill = Revive.transform.Find("CountdownFill").GetComponent<Image>();
        var close = Revive.transform.Find("CloseButton").gameObject;
        // The countdown opens at 5 with a full fill and the close button hidden.
        Assert.Equal(("5", 1f, false), (text.text, fill.fillAmount, close.activeSelf));
        Commands.Wait(29);
        // 4.5 s left drop to 4, less this frame's.
        Commands.Press("RevivePopup", "OnTapOutsideOfPopup");
        Assert.Equal(("4", 0.797f, false), (text.text, MathF.Round(fill.fillAmount, 3), close.activeSelf));
        Commands.Wait(59);
        Assert.Equal(("4", false), (text.text, close.activeSelf));
        Commands.Wait(1);
        // The close button appears only once the count reaches 3.
        Assert.Equal(("3", true), (text.text, close.activeSelf));

        var runner = Runner;
        var progress = Scene.GetObject<LevelProgress>().TotalFillPercentage;
        Commands.Press("RevivePopup", "OnReviveButtonClicked");
        // One frame has run since the revive.
        Assert.Equal((GameState.InGame, false), (State, Revive.activeSelf));
        // The ring keeps the fill it had, give or take one frame's gain, and the runner comes back
        // within 0.1 of where it died.
        Assert.InRange(Scene.GetObject<LevelProgress>().TotalFillPercentage - progress, 0, 0.01f);
        Assert.InRange((Runner - runner).magnitude, 0, 0.1f);
        Assert.Equal(1, Statistics.Instance.ReviveCount);
        // No revive is left for the next death: the level fails.
        Commands.Wait(200);
        Assert.Equal((GameState.LevelFailed, false), (State, Revive.activeSelf));
    }

    [Theory]
    [InlineData("press RevivePopup OnCloseButtonClicked")]
    [InlineData("press RevivePopup OnHardwareBackButtonClicked")]
    [InlineData("wait 299")]
    [InlineData("video off")]
    public void RevivePopupFailsTheLevelOnCloseBackTimeOutOrNoVideo(string command) {
        Die(true);
        Commands.Execute(command);
        // With video off, the revive button fails the level; after 299 frames the countdown is
        // still running, and two more frames end it.
        if (command == "video off") {
            Commands.Press("RevivePopup", "OnReviveButtonClicked");
        } else if (command == "wait 299") {
            Assert.Equal(GameState.InGame, State);
            Commands.Wait(2);
        }
        Assert.Equal((GameState.LevelFailed, false), (State, Revive.activeSelf));
    }

    [Fact]
    public void SkinUnlockedPopupShowsThePendingSkinAndItsCloseLetsTheLevelFail() {
        // Unlocking the first locked skin leaves it pending, so the death shows its popup before
        // the level fails.
        var skin = Enum.GetValues<Skin>().First(locked => !SkinState.IsSkinUnlocked(locked));
        SkinState.UnlockSkin(skin);
        Die(false);
        var popup = GameScene.Find("SkinUnlockedPopup");
        // The popup shows the skin's enum name while the game is still InGame.
        Assert.Equal((skin.ToString(), GameState.InGame), (popup.GetComponentInChildren<Text>().text, State));
        Commands.Press("SkinUnlockedPopup", "OnCloseButtonClicked");
        Assert.Equal((null, false, GameState.LevelFailed), (SkinState.PendingSkin, popup.activeSelf, State));
    }

    [Fact]
    public void NarrativeViewShowsTextIconAndBubblesAndHidesWhileALevelRuns() {
        var view = GameScene.Find("NarrativeView");
        var texts = view.GetComponentsInChildren<Text>();
        var icon = view.GetComponentInChildren<Image>();
        // Joins whether the view is active, its texts separated by '/', the icon's sprite name (or
        // '-' when the icon is disabled), and whether the bubble particles are active.
        Func<string> shown = () => string.Join(" ", view.activeSelf, string.Join("/", texts.Select(text => text.text)),
            icon.enabled ? icon.sprite.name : "-", GameScene.Find("BubbleParticles").activeSelf);
        // At the title, the view shows index 0's narrative with an empty second text, the Next
        // icon and bubbles.
        Assert.Equal($"True {LevelData.Instance.GetNarrativeForLevelIndex(0)}/ NextIcon True", shown());
        Die(false);
        // A death without progress on index 1 brings that level's narrative, the Retry icon and no
        // bubbles.
        Assert.Equal($"True {LevelData.Instance.GetNarrativeForLevelIndex(1)}/ RetryIcon False", shown());
        Scene.GetObject<Narrative>().SetContents(NarrativeIcon.None, "a", "b");
        Assert.Equal("True a/b - False", shown());
        // The tap retries the level, which hides the view but keeps its texts.
        Commands.Tap();
        Assert.Equal("False a/b - False", shown());
    }

    /// <summary>
    /// Counts how often its object is disabled, so a test can see a hide that is undone within the
    /// same step.
    /// </summary>
    private class HideCount : MonoBehaviour {
        public int Count;

        private void OnDisable() {
            Count++;
        }
    }

    [Fact]
    public void NarrativeViewHidesOnCancelBeforeTheTitleShowsIt() {
        var hides = GameScene.Find("NarrativeView").AddComponent<HideCount>();
        Commands.Press("GameRunController", "StopLevel");
        // StopLevel hid the view exactly once, and the title has shown it again.
        Assert.Equal((1, true), (hides.Count, hides.gameObject.activeSelf));
    }

    [Fact]
    public void PagingScrollFollowsDragsFlicksOnePageAndSnaps() {
        var paging = GameScene.Get<PagingScroll>("SkinsPage");
        var content = paging.GetComponent<ScrollRect>().content;
        var pages = new List<int>();
        paging.OnPageChanged += () => pages.Add(paging.CurrentPage);
        // A release slower than 0.3 inch/s (0.8 px a frame) snaps to the nearest page; a faster one
        // flicks a page on.
        Commands.Drag("SkinsPage", -700, 1000);
        // This drag of -700 is released slowly, so it snaps to the nearest page, page 1 at -1000;
        // the pages lie 1000 apart.
        Commands.Wait(120);
        Assert.Equal(-1000, content.localPosition.x, 0);
        // From -1000, this drag passes page 2, and its fast release flicks one page on to page 3
        // at -3000; the drag back then flicks to page 2.
        Commands.Drag("SkinsPage", -600, 300);
        Commands.Wait(120);
        Assert.Equal(-3000, content.localPosition.x, 0);
        Commands.Drag("SkinsPage", 300, 300);
        Assert.Equal(new[] { 1, 2, 3, 2 }, pages);
        // Left with one page, a release snaps back to it.
        while (content.childCount > 1) {
            content.GetChild(1).SetParent(null, false);
        }
        Commands.Drag("SkinsPage", 300);
        Commands.Wait(120);
        Assert.Equal(0, content.localPosition.x, 0);
    }
}

public class TestSceneTests {
    public TestSceneTests() {
        PlayerPrefs.SetPath(null);
        GameScene.LoadTestScene();
    }

    private Transform Runner => GameScene.Find("TestScene").transform.GetChild(0);

    /// <summary>
    /// The two animator integers that the play buttons set, read from the runner's first Animator.
    /// </summary>
    private (int, int) Parameters() {
        var animator = Runner.GetComponentInChildren<Animator>();
        return (animator.GetInteger("LevelCompleted"), animator.GetInteger("Death"));
    }

    [Fact]
    public void GridSliderAndPlayButtonsPreviewTheRunner() {
        // Clicks go to fixed screen points; a third argument is text entered at that point.
        Commands.Click(300, 160);
        Commands.Click(540, 25);
        Commands.Wait(1);
        Assert.Equal(("LuciferOutfit", 1, 0.55f), (Runner.Find("Figure").GetChild(0).name.Replace("(Clone)", ""),
            GameScene.Find("TestScene").transform.childCount, MathF.Round(Runner.localScale.x, 2)));
        Commands.Click(180, 55, "8");
        Commands.Click(240, 55);
        // Each play sets its own parameter and zeroes the other, so the two pairs alternate.
        Assert.Equal((8, 0), Parameters());
        Commands.Click(180, 85, "19");
        Commands.Click(240, 85);
        Assert.Equal((0, 19), Parameters());
        Commands.Click(240, 55);
        Assert.Equal((8, 0), Parameters());
    }

    [Theory]
    [InlineData("20")]
    [InlineData("x")]
    public void APlayOutOfRangeOrNotANumberDoesNothing(string death) {
        // A death value of 20 is out of range and "x" is not a number; either way, that play
        // changes nothing and (8, 0) stays.
        Commands.Click(180, 55, "8");
        Commands.Click(240, 55);
        Commands.Click(180, 85, death);
        Commands.Click(240, 85);
        Assert.Equal((8, 0), Parameters());
    }
}
