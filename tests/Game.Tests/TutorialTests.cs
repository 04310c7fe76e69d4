using UnityEngine;
using Xunit;
using State = InteractiveTutorialComponent.State;

/// <summary>
/// Level 1's interactive tutorial, played through the Player's commands from a fresh start.
/// </summary>
public class TutorialTests : SceneTest {
    [Fact]
    public void OnlyTheTapAtTheFreezeJumpsTheFirstObstacle() {
        Commands.Tap();
        Commands.Wait(30);
        // Taps before the freeze and past the obstacle do not jump.
        Commands.Tap();
        Commands.Wait(38);
        var frozenAt = RunnerDegrees();
        Commands.Wait(30);
        Assert.Equal((frozenAt, "Tap to jump!"), (RunnerDegrees(), Narrative()));
        Commands.Tap();
        Commands.Wait(40);
        // Past the triangle at 350°; a runner that did not jump would lie dead before it.
        Assert.InRange(RunnerDegrees(), 10.0f, 90.0f);
        Commands.Tap();
        Assert.Single(mHeard, name => name == "Jump");
    }

    [Fact]
    public void EarlyReleaseAsksAgainAndAHoldClearsTheLargeObstacle() {
        PlayToLargeObstacle();
        Assert.Equal("Hold to jump higher!", Narrative());
        Commands.Tap();
        var frozenAt = RunnerDegrees();
        Commands.Wait(30);
        Assert.Equal((State.InterruptedHighJump, frozenAt), (TutorialState(), RunnerDegrees()));
        Commands.Hold(30);
        Commands.Wait(10);
        Assert.Equal(State.WaitForTapAfterObstacleDisappearance, TutorialState());
    }

    [Fact]
    public void LastTapFreesInputAndLevelOneCanBeCompleted() {
        PlayToLargeObstacle();
        Commands.Hold(30);
        Commands.Wait(60);
        Commands.Tap();
        // The cart stays: jumping it on each lap needs free input.
        Commands.Wait(123);
        Commands.Hold(30);
        Commands.Wait(185);
        Commands.Hold(30);
        Commands.Wait(160);
        Assert.Equal(1, ProfileState.CurrentLevel);
    }

    [Fact]
    public void OtherLevelsHaveNoTutorialAndNeverFreeze() {
        ProfileState.CurrentLevel = 1;
        Commands.Tap();
        Commands.Wait(45);
        Commands.Tap();
        Commands.Wait(60);
        // Past level 2's first obstacle at 0° with a free tap, without a freeze before it.
        Assert.InRange(RunnerDegrees(), 30.0f, 90.0f);
    }

    private void PlayToLargeObstacle() {
        Commands.Tap();
        Commands.Wait(60);
        Commands.Tap();
        Commands.Wait(140);
    }

    private float RunnerDegrees() {
        var positions = Scene.GetComponent<PositionComponent>();
        var runner = Scene.GetComponent<PlayerComponent>().GetOwner(new ComponentManager<PlayerComponent>.Index(0));
        return positions.mPositions[positions.GetComponentIndex(runner).Id].x * Mathf.Rad2Deg;
    }

    private State TutorialState() {
        return Scene.GetComponent<InteractiveTutorialComponent>().mStates[0];
    }

    private string Narrative() {
        return Scene.GetObject<Narrative>().Text;
    }
}
