/*
 * Starts levels by setting ProfileState.CurrentLevel and tapping, advances the scene frame by
 * frame with Commands, and reads entity state straight from the component managers of Scene. A
 * position's x is an angle in radians along the ring, and the level radius minus its y is the
 * height above the ring, which HeightOf gives. Level indexes count from 0, so StartLevel(2) plays
 * the third and last level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The play jobs, through the scene that GameController builds. Level 2 (index 1) has a triangle
/// that the runner reaches after about 1 s; the first 0.8 s of it are safe.
/// </summary>
public class PlayTests : SceneTest {
    /// <summary>
    /// From the title, a tap starts the level at the index just set, as
    /// TapStartsTheCurrentLevelFromItsFiles checks.
    /// </summary>
    private void StartLevel(int levelIndex) {
        ProfileState.CurrentLevel = levelIndex;
        Commands.Tap();
    }

    private Entity Runner {
        get { return First<PlayerComponent>(); }
    }

    /// <summary>
    /// T is the component manager type itself; this returns the entity that owns its first slot,
    /// index 0.
    /// </summary>
    private Entity First<T>() where T : ComponentManager<T> {
        return Scene.GetComponent<T>().GetOwner(new ComponentManager<T>.Index(0));
    }

    /// <summary>
    /// Returns a reference into the position array, so a caller can also move an entity by
    /// assigning to it, as the projectile death test does.
    /// </summary>
    private ref Vector2 PositionOf(Entity entity) {
        var position = Scene.GetComponent<PositionComponent>();
        return ref position.mPositions[position.GetComponentIndex(entity).Id];
    }

    private float HeightOf(Entity entity) {
        return Scene.GetObject<LevelShape>().Radius - PositionOf(entity).y;
    }

    /// <summary>
    /// The obstacle by its place in the level file, or the invalid entity while it is not there.
    /// </summary>
    private Entity Obstacle(int obstacleIndex) {
        // Walks every slot of IndexComponent by its typed Index and returns the first owner whose
        // stored index matches.
        var index = Scene.GetComponent<IndexComponent>();
        for (var i = new ComponentManager<IndexComponent>.Index(0); i < index.GetComponentCount(); ++i) {
            if (index.mIndices[i.Id] == obstacleIndex) {
                return index.GetOwner(i);
            }
        }
        return Entity.Invalid();
    }

    /// <summary>
    /// The runner touches nothing and fills nothing, so obstacles can be watched for many laps.
    /// </summary>
    private void LetRunnerPassThrough() {
        var position = Scene.GetComponent<PositionComponent>();
        position.mTransforms[position.GetComponentIndex(Runner).Id].GetComponentInChildren<CircleCollider2D>().enabled = false;
        Scene.GetComponent<LineFillerComponent>().DestroyComponent(Runner);
    }

    /// <summary>
    /// Covers the ring in three forward spans, each under a half turn: 0..3, 3..6 and 6..2π. As
    /// LevelProgressTests show, a span given backwards or longer than that would be read another
    /// way.
    /// </summary>
    private void FillRing() {
        var progress = Scene.GetObject<LevelProgress>();
        progress.AddSpan(0.0f, 3.0f);
        progress.AddSpan(3.0f, 6.0f);
        progress.AddSpan(6.0f, 2 * Mathf.PI);
    }

    [Fact]
    public void TapStartsTheCurrentLevelFromItsFiles() {
        GameRunController.OnLevelStarted += mode => mHeard.Add("started " + mode);
        StartLevel(2);

        // Lines heard before the level, such as the sign-in, are skipped; FastMusic matches the
        // Fast music that level index 2 has in the level files.
        Assert.Equal(new[] { "Interstitial preLevel: no ad", "FastMusic", "started New" }, mHeard.SkipWhile(line => line == "Signed in").Take(3));
        var info = LevelData.Instance.GetLevelInfo(2);
        Assert.Equal(info.GetShapeColor(1), Scene.GetObject<LevelColors>().Color2);
        Assert.Equal(info.radius, Scene.GetObject<LevelShape>().Radius);
        Assert.Equal(1, Scene.GetComponent<PlayerComponent>().GetComponentCount().Id);
        Assert.Equal(2, Scene.GetComponent<SpawnerComponent>().GetComponentCount().Id);
        Assert.Equal(1, Scene.GetComponent<ProjectileSpawnerComponent>().GetComponentCount().Id);
        Assert.Equal(GameState.InGame, GameScene.Get<GameController>("GameController").State);
    }

    [Fact]
    public void TheRunnerCirclesAndFillsTheRing() {
        StartLevel(1);
        var start = PositionOf(Runner).x;
        Commands.Wait(30);
        // The angle grows by about π/4 in 30 frames, and the fill of 0.11..0.13 matches it: π/4 is
        // an eighth of the ring, 0.125.
        Assert.Equal(Mathf.PI / 4, PositionOf(Runner).x - start, 1);
        Assert.InRange(Scene.GetObject<LevelProgress>().TotalFillPercentage, 0.11f, 0.13f);
    }

    [Fact]
    public void ATapJumpsLowAndAHoldHighLeavingAGap() {
        StartLevel(2);
        // The first tap only started the level; this one makes the short jump, whose peak the loop
        // samples over 30 frames.
        Commands.Tap();
        var lowJump = 0.0f;
        for (int i = 0; i < 30; ++i) {
            lowJump = Mathf.Max(lowJump, HeightOf(Runner));
            Commands.Wait(1);
        }
        // Held for 20 frames, the second jump is read at the end of the hold and must come out
        // higher than the tap's.
        Commands.Hold(20);
        var highJump = HeightOf(Runner);
        Commands.Wait(30);

        Assert.InRange(lowJump, 0.2f, 0.5f);
        Assert.InRange(highJump, 0.8f, 0.95f);
        Assert.Equal(2, mHeard.Count(name => name == "Jump"));
        Assert.Equal(2, mHeard.Count(name => name == "Grounding"));
        Assert.Contains("JumpVoice", mHeard);
        // About 83 frames (38%) run at 100°/s, less what the two jumps spent in the air.
        Assert.InRange(Scene.GetObject<LevelProgress>().TotalFillPercentage, 0.05f, 0.2f);
    }

    [Fact]
    public void ObstaclesWaitHiddenThenBlinkTheirSignThenAppearAndReappear() {
        StartLevel(1);
        LetRunnerPassThrough();
        var sign = GameScene.Find("Entities").transform.GetChild(1).GetComponentInChildren<SpriteRenderer>();
        Commands.Wait(6);
        Assert.False(sign.enabled);
        var shown = 0;
        for (int i = 0; i < 30; ++i) {
            Commands.Wait(1);
            // A count strictly between none and all of the 30 frames shows the sign blinking
            // rather than staying lit or hidden.
            shown += sign != null && sign.enabled ? 1 : 0;
        }
        Assert.InRange(shown, 5, 25);
        Commands.Wait(20);
        var triangle = Obstacle(1);
        Assert.True(triangle.IsValid());
        var angle = PositionOf(triangle).x;
        // After 130 frames the triangle has gone, and 160 frames later it is back at the same
        // angle, to three decimals.
        Commands.Wait(130);
        Assert.False(Obstacle(1).IsValid());
        Commands.Wait(160);
        Assert.Equal(angle, PositionOf(Obstacle(1)).x, 3);
    }

    [Fact]
    public void CartsAndBallsMoveAndBallsJump() {
        StartLevel(1);
        LetRunnerPassThrough();
        Commands.Wait(130);
        var ball = Obstacle(2);
        var cart = Obstacle(3);
        var ballAngle = PositionOf(ball).x;
        var cartAngle = PositionOf(cart).x;
        var ballJump = 0.0f;
        // Over these 90 frames the ball turns 30° and the cart 22.5°, both toward smaller angles,
        // while the ball's peak height is kept.
        for (int i = 0; i < 90; ++i) {
            Commands.Wait(1);
            ballJump = Mathf.Max(ballJump, HeightOf(ball));
        }
        Assert.Equal(-30 * Mathf.Deg2Rad, PositionOf(ball).x - ballAngle, 2);
        Assert.Equal(-22.5f * Mathf.Deg2Rad, PositionOf(cart).x - cartAngle, 2);
        Assert.InRange(ballJump, 0.4f, 0.5f);
    }

    [Fact]
    public void CannonsTurnAndFireProjectilesAlongTheRadiusThatExpire() {
        StartLevel(2);
        LetRunnerPassThrough();
        Commands.Wait(1);
        var cannon = Obstacle(1);
        var cannonAngle = PositionOf(cannon).x;
        var projectiles = Scene.GetComponent<ProjectileComponent>();
        var projectile = First<ProjectileComponent>();
        // A projectile already exists one frame in; its y here is the baseline for the 2.0 it
        // gains by the next check.
        var radius = PositionOf(projectile).y;
        Commands.Wait(60);

        Assert.Equal(-30 * Mathf.Deg2Rad, PositionOf(cannon).x - cannonAngle, 2);
        // Compared to one decimal, so a gain from about 1.95 to 2.05 passes.
        Assert.Equal(2.0f, PositionOf(projectile).y - radius, 1);
        Commands.Wait(40);
        // 40 frames on, the first projectile has lost its ProjectileComponent slot; after 60 more
        // frames, a later projectile is back under a y of 1.
        Assert.False(projectiles.GetComponentIndexOptional(projectile).IsValid());
        Commands.Wait(60);
        Assert.Contains(Enumerable.Range(0, projectiles.GetComponentCount().Id),
            i => PositionOf(projectiles.GetOwner(new ComponentManager<ProjectileComponent>.Index(i))).y < 1.0f);
    }

    [Fact]
    public void ATapInTheAirDoesNotJumpAgain() {
        StartLevel(1);
        // The first tap starts the level and this one jumps; the tap 5 frames later, in mid-air,
        // adds no second Jump sound.
        Commands.Tap();
        Commands.Wait(5);
        Commands.Tap();
        Assert.InRange(HeightOf(Runner), 0.1f, 0.35f);
        Assert.Single(mHeard, name => name == "Jump");
    }

    [Fact]
    public void AReboundLaunchesTheRunnerWithoutKillingIt() {
        StartLevel(2);
        // Level 3's rebound appears after 1 s at 150°, which the runner reaches after about 2.4 s.
        Commands.Wait(120);
        var height = 0.0f;
        for (int i = 0; i < 70; ++i) {
            Commands.Wait(1);
            height = Mathf.Max(height, HeightOf(Runner));
        }
        // A peak of 0.8..0.9 with no death counted shows that the rebound threw the runner rather
        // than killing it.
        Assert.InRange(height, 0.8f, 0.9f);
        Assert.Equal(0, Statistics.Instance.TotalDeathCount);
    }

    [Fact]
    public void ADeathWithLittleProgressFailsAndATapRetries() {
        GameRunController.OnLevelStarted += mode => mHeard.Add("started " + mode);
        StartLevel(1);
        // Level index 1's runner meets the triangle after about a second, so 70 frames take in its
        // death; the sounds are checked from the vibration onward.
        Commands.Wait(70);
        Assert.Equal(new[] { "Vibrate", "DeathMusic", "Death", "DeathVoice" }, mHeard.SkipWhile(line => line != "Vibrate").Take(4));
        Assert.Equal(1, Statistics.Instance.TotalDeathCount);
        Assert.Equal(1, Statistics.Instance.DeathsByTriangleInCurrentSession);

        // After 70 more frames the level has failed and every positioned entity is gone.
        Commands.Wait(70);
        Assert.Equal(NarrativeIcon.Retry, Scene.GetObject<Narrative>().Icon);
        Assert.Equal(GameState.LevelFailed, GameScene.Get<GameController>("GameController").State);
        Assert.Equal(0, Scene.GetComponent<PositionComponent>().GetComponentCount().Id);
        Commands.Tap();
        Assert.Equal("started Retry", mHeard.Last(line => line.StartsWith("started")));
    }

    [Fact]
    public void NoVideoMeansNoRevive() {
        RvService.Instance.SetRvAvailable(false);
        StartLevel(1);
        // 2.5 radians is about 0.4 of the ring, over the 0.3 a revive needs, so only the missing
        // video keeps the popup shut.
        Scene.GetObject<LevelProgress>().AddSpan(1.0f, 3.5f);
        Commands.Wait(140);
        Assert.False(GameScene.Find("RevivePopup").activeSelf);
        Assert.Equal(NarrativeIcon.Retry, Scene.GetObject<Narrative>().Icon);
    }

    [Fact]
    public void AProjectileDeathIsCountedAndTheDifficultLevelOffersAReviveSooner() {
        Statistics.Instance.OnDeathsByLevelChanged += (deaths, level) => mHeard.Add(deaths + " in level " + level);
        StartLevel(2);
        // About a quarter of the ring: under the 0.3 needed on other levels, over the 0.2 of level 3.
        Scene.GetObject<LevelProgress>().AddSpan(3.0f, 4.5f);
        Commands.Wait(1);
        // Putting the first projectile at 0.2 less y than the runner, which is 0.2 above it in
        // height, makes it hit within the next few frames.
        PositionOf(First<ProjectileComponent>()) = PositionOf(Runner) - new Vector2(0, 0.2f);
        Commands.Wait(3);
        Assert.Equal(1, Statistics.Instance.DeathsByProjectile);
        Assert.Contains("1 in level 2", mHeard);
        Commands.Wait(70);
        Assert.True(GameScene.Find("RevivePopup").activeSelf);
    }

    [Fact]
    public void AFullRingCompletesTheLevelAndTheNextWaits() {
        StartLevel(1);
        Commands.Wait(30);
        // Completion stops every mover at once, before any frame runs.
        FillRing();
        Assert.Equal(0, Scene.GetComponent<MovementComponent>().GetComponentCount().Id);
        Assert.InRange(GameScene.Find("Entities").GetComponentInChildren<Animator>().GetInteger("LevelCompleted"), 1, 8);
        Assert.Equal(1, Statistics.Instance.LevelsPassedToday);
        // Collected now so that the fade check below can leave the runner's own sprites out.
        var runnerSprites = Scene.GetComponent<PositionComponent>().mTransforms[0].GetComponentsInChildren<SpriteRenderer>();
        Commands.Wait(70);
        Assert.All(GameScene.Find("Entities").GetComponentsInChildren<SpriteRenderer>().Except(runnerSprites),
            sprite => Assert.Equal(0.0f, sprite.color.a));

        Commands.Wait(60);
        // Completing index 1 moves ProfileState.CurrentLevel to 2, and index 2's narrative then
        // waits for a tap to start it.
        Assert.Equal(2, ProfileState.CurrentLevel);
        Assert.Equal((LevelData.Instance.GetNarrativeForLevelIndex(2), NarrativeIcon.Next),
            (Scene.GetObject<Narrative>().Text, Scene.GetObject<Narrative>().Icon));
        Assert.Equal(GameState.LevelSuccessful, GameScene.Get<GameController>("GameController").State);
        Commands.Tap();
        Assert.Equal(GameState.InGame, GameScene.Get<GameController>("GameController").State);
    }

    [Fact]
    public void AfterTheLastLevelATapEndsTheGame() {
        StartLevel(2);
        // Index 2 is the last of the three levels, so completing it shows the closing text, and
        // the next tap returns to the title with BestLevel at 3.
        FillRing();
        Commands.Wait(70);
        Assert.Equal("New Levels Coming Soon!", Scene.GetObject<Narrative>().Text);
        Commands.Tap();
        Commands.Wait(1);
        Assert.Equal(3, ProfileState.BestLevel);
        Assert.Equal(GameState.Title, GameScene.Get<GameController>("GameController").State);
    }

    [Fact]
    public void PauseFreezesAndStopLevelCancels() {
        GameRunController.OnGameCancelled += () => mHeard.Add("cancelled");
        StartLevel(1);
        Commands.Press("GameRunController", "Pause");
        var angle = PositionOf(Runner).x;
        Commands.Wait(30);
        // The comparison is exact: while paused, the runner must not move at all.
        Assert.Equal(angle, PositionOf(Runner).x);
        Commands.Press("GameRunController", "Resume");
        // Pressing Resume runs a frame, so the angle has already moved.
        Assert.NotEqual(angle, PositionOf(Runner).x);

        Commands.Press("GameRunController", "StopLevel");
        Assert.Equal(0, Scene.GetComponent<PositionComponent>().GetComponentCount().Id);
        Assert.Contains("cancelled", mHeard);
    }

    [Fact]
    public void StatisticsUnlockASkin() {
        // With 19 deaths stored and the scene reloaded after they were written, the death on level
        // index 1 brings the count to 20 and leaves Scream as the pending skin.
        PlayerPrefs.SetString("statistics", "{\"totalDeathCount\":19}");
        GameScene.Load();
        Commands.Wait(1);
        StartLevel(1);
        Commands.Wait(70);
        Assert.Equal(Skin.Scream, SkinState.PendingSkin);
    }

    [Fact]
    public void CompletionReportsAchievements() {
        StartLevel(1);
        FillRing();
        Assert.Contains("Achievement unlocked: ACHIEVEMENT_ID_BASE_RUN", mHeard);
        // The unlock is both reported and kept in the prefs.
        Assert.Equal(1, PlayerPrefs.GetInt("baseRunAchievement"));
    }

    [Fact]
    public void SoundAndMusicFollowTheSettings() {
        Settings.IsSoundEnabled = false;
        Settings.IsMusicEnabled = false;
        StartLevel(1);
        Commands.Tap();
        Commands.Wait(5);
        // The jump still happens with sound off; only its sound and StandardMusic, the music of
        // level index 1, stay silent.
        Assert.InRange(HeightOf(Runner), 0.1f, 0.35f);
        Assert.DoesNotContain("Jump", mHeard);
        Assert.DoesNotContain("StandardMusic", mHeard);
    }
}
