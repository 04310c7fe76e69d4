/*
 * Drives a level run over an entity scene: it starts levels (behind a pre-level interstitial for
 * new levels), steps the scene each frame, and reacts to scene events for completion, death,
 * revive and tutorial pauses. Init must run before use, since it caches scene objects and
 * subscribes the handlers that OnDestroy later removes. Completion flows from OnLevelComplete to
 * HandleLevelComplete and then to the level transition or the game-complete screen. Death flows
 * from OnPlayerKilled to animation completion and HandlePlayerKilled, then to the revive popup or
 * failure. Success, failure and game-over outcomes pass through ShowSkinUnlockedPopupIfEligible
 * before the matching public event fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameRunController : MonoBehaviour {
    /// <summary>
    /// Raised at the end of StartLevelImpl with the mode the level was started in; the other events
    /// mark how a run ended.
    /// </summary>
    public event Action<LevelMode> OnLevelStarted;
    public event Action OnGameOver;
    public event Action OnLevelSuccessful;
    public event Action OnLevelFailed;
    public event Action OnGameCancelled;

    [SerializeField]
    private LevelTransition mLevelTransition;

    /// <summary>
    /// Callback parked while the skin-unlocked popup is open; it is run and cleared when that popup
    /// closes.
    /// </summary>
    private Action mPostSkinUnlockedPopupHandler;
    /// <summary>
    /// Revives left in the current level: set to 1 by every non-revive start and decremented after
    /// each death, whether or not a revive was offered.
    /// </summary>
    private int mRemainingRevives;

    private LevelColors mLevelColors;
    private LevelProgress mLevelProgress;
    private LevelShape mLevelShape;
    private Narrative mNarrative;
    private InteractionPointNotifier mInteractionPointNotifier;
    private Scene mScene;

    /// <summary>
    /// Any of these three flags freezes the main scene update; see Update.
    /// </summary>
    private bool mArePopupsOpen;
    private bool mIsAwaitingUserInteraction;
    private bool mIsPaused;

    public void Pause() {
        mIsPaused = true;
    }

    public void Resume() {
        mIsPaused = false;
    }

    /// <summary>
    /// Must be called before the level starts and before this object is destroyed, because
    /// OnDestroy reads the fields set here.
    /// </summary>
    public void Init(Scene scene) {
        mScene = scene;
        mLevelColors = scene.GetObject<LevelColors>();
        mLevelProgress = scene.GetObject<LevelProgress>();
        mLevelShape = scene.GetObject<LevelShape>();
        mNarrative = scene.GetObject<Narrative>();
        mInteractionPointNotifier = scene.GetObject<InteractionPointNotifier>();

        var jump = mScene.GetSystem<JumpSystem>();
        jump.OnJump += OnEntityJumped;
        jump.OnGrounded += OnEntityGrounded;
        mLevelProgress.OnComplete += OnLevelComplete;
        mLevelTransition.OnTransitionComplete += OnLevelTransitionComplete;
        mInteractionPointNotifier.OnInteractionPointReached += OnInteractionPointReached;
        mInteractionPointNotifier.OnUserInteractionCompleted += OnUserInteractionCompleted;
        // RevivePopup exposes a static event, so this subscription outlives any popup instance and
        // has to be removed in OnDestroy.
        RevivePopup.OnReviveResult += OnReviveResult;

        var kill = mScene.GetSystem<KillSystem>();
        kill.OnPlayerKilled += OnPlayerKilled;
    }

    /// <summary>
    /// Mirrors Init and Awake; the animation-completion handler is removed separately by StopLevel
    /// and OnAnimationComplete.
    /// </summary>
    private void OnDestroy() {
        mLevelProgress.OnComplete -= OnLevelComplete;
        mLevelTransition.OnTransitionComplete -= OnLevelTransitionComplete;
        var jump = mScene.GetSystem<JumpSystem>();
        jump.OnJump -= OnEntityJumped;
        jump.OnGrounded -= OnEntityGrounded;
        mInteractionPointNotifier.OnInteractionPointReached -= OnInteractionPointReached;
        mInteractionPointNotifier.OnUserInteractionCompleted -= OnUserInteractionCompleted;
        RevivePopup.OnReviveResult -= OnReviveResult;
        var kill = mScene.GetSystem<KillSystem>();
        kill.OnPlayerKilled -= OnPlayerKilled;
        PopupManager.Instance.OnPopupOpened -= OnPopupOpened;
        PopupManager.Instance.OnAllPopupsClosed -= OnAllPopupsClosed;
    }

    /// <summary>
    /// The default start is 3π/2 radians (about 4.712), the same kind of x value that
    /// GetLastPlayerPosition returns and Revive passes back. Only LevelMode.New shows the
    /// interstitial first; other modes start at once.
    /// </summary>
    public void StartLevel(int levelIndex, LevelMode levelMode, float playerPosition = (Mathf.PI * 3) / 2) {
        var interstitialCallback = new InterstitialCallback(() => {
            StartLevelImpl(levelIndex, levelMode, playerPosition);
        });
        if (levelMode == LevelMode.New) {
            InterstitialService.Instance.ShowInterstitial("preLevel", interstitialCallback);
        } else {
            interstitialCallback.Invoke();
        }
    }

    private void StartLevelImpl(int levelIndex, LevelMode levelMode, float playerPosition) {
        mIsAwaitingUserInteraction = false;
        mIsPaused = false;

        // A revive skips ResetLevel, so level progress and the spent revive count carry over;
        // Revive has already destroyed the entities itself.
        if (levelMode != LevelMode.Revive) {
            mRemainingRevives = 1;
            ResetLevel();
        }

        InitializeLevel(levelIndex, playerPosition);

        NotifyLevelStarted(levelMode);
    }

    /// <summary>
    /// Stopping coroutines abandons pending completion, death and wait-for-click flows, and
    /// removing the animation handler keeps a pending death continuation from firing after the
    /// cancel.
    /// </summary>
    public void StopLevel() {
        mIsAwaitingUserInteraction = false;
        StopAllCoroutines();
        mLevelTransition.StopTransition();
        mScene.GetEntityManager().DestroyAllEntities();
        AnimationCompletionEvent.OnAnimationComplete -= OnAnimationComplete;
        NotifyLevelCancelled();
    }

    public Scene Scene {
        get { return mScene; }
    }

    private void PrepareLevelShape(int levelIndex) {
        var levelInfo = LevelData.Instance.GetLevelInfo(levelIndex);
        SetLevelColors(levelInfo);
        mLevelShape.SetRadius(levelInfo.radius);
    }

    /// <summary>
    /// Popup tracking is subscribed in Awake rather than Init, so popup state is followed even
    /// before Init runs.
    /// </summary>
    private void Awake() {
        PopupManager.Instance.OnPopupOpened += OnPopupOpened;
        PopupManager.Instance.OnAllPopupsClosed += OnAllPopupsClosed;
    }

    /// <summary>
    /// Coroutine for the caller to start; it waits for a click, then starts the profile's current
    /// level.
    /// </summary>
    public IEnumerator WaitForUserInputAndStartGame(LevelMode levelMode) {
        yield return StartCoroutine(WaitForUserInput());
        StartLevel(ProfileState.CurrentLevel, levelMode);
    }

    private void InitializeLevel(int levelIndex, float playerPosition) {
        // Music comes from the profile's current level while the shape and entities use
        // levelIndex; the callers in this class pass the current level for both.
        var levelDefinition = LevelData.Instance.GetLevelDefinition(ProfileState.CurrentLevel);
        var music = levelDefinition.GetMusic();
        // The Music enum value is used directly as the index into the music clip array.
        AudioPlayer.Instance.PlayMusic(AudioClips.Instance.Music[(int)music], PlayMode.Looped);
        PrepareLevelShape(levelIndex);
        var levelBuilder = new LevelBuilder(levelIndex, LevelData.Instance, mScene);
        levelBuilder.BuildLevel(playerPosition);
    }

    private void SetLevelColors(Normerix.LevelInfo levelInfo) {
        mLevelColors.SetColors(
            levelInfo.GetShapeColor(0),
            levelInfo.GetShapeColor(1),
            levelInfo.GetShadowColor()
        );
    }

    /// <summary>
    /// Builds a (radians, radius) pair; for example, 90 degrees on radius 5 gives (1.571, 5).
    /// </summary>
    private Vector2 PositionFromAngle(float angle) {
        return new Vector2(angle * Mathf.Deg2Rad, mLevelShape.Radius);
    }

    /// <summary>
    /// The player gets a jump sound plus a voice; any other entity that jumps gets the ball sound.
    /// </summary>
    private void OnEntityJumped(Entity entity) {
        var playerComponent = mScene.GetComponent<PlayerComponent>();
        var index = playerComponent.GetComponentIndexOptional(entity);
        if (index.IsValid()) {
            AudioPlayer.Instance.PlaySound(AudioClips.Instance.Jump);
            AudioPlayer.Instance.PlaySound(AudioClips.Instance.JumpVoice);
        } else {
            AudioPlayer.Instance.PlaySound(AudioClips.Instance.JumpingBall);
        }
    }

    private void OnEntityGrounded(Entity entity) {
        var playerComponent = mScene.GetComponent<PlayerComponent>();
        var index = playerComponent.GetComponentIndexOptional(entity);
        if (index.IsValid()) {
            AudioPlayer.Instance.PlaySound(AudioClips.Instance.Grounding);
        }
    }

    /// <summary>
    /// While frozen, only step sounds keep running. While a tutorial interaction is awaited, input
    /// and the interactive tutorial also run, so the player can complete it and clear the flag.
    /// Otherwise the whole scene advances.
    /// </summary>
    private void Update() {
        if (mArePopupsOpen || mIsAwaitingUserInteraction || mIsPaused) {
            var stepSoundSystem = mScene.GetSystem<StepsSoundSystem>();
            stepSoundSystem.RunFrame();
            
            if (mIsAwaitingUserInteraction) {
                var inputSystem = mScene.GetSystem<InputSystem>();
                inputSystem.RunFrame();
                var interactiveTutorial = mScene.GetSystem<InteractiveTutorialSystem>();
                interactiveTutorial.RunFrame();
            }
        } else {
            mScene.RunFrame();
        }
    }

    private void OnInteractionPointReached() {
        mIsAwaitingUserInteraction = true;
    }

    private void OnUserInteractionCompleted() {
        mIsAwaitingUserInteraction = false;
    }

    /// <summary>
    /// Ignored when no player exists. The player is taken from index 0 of the player manager, and
    /// removing its input stops further control before all movement is stopped.
    /// </summary>
    private void OnLevelComplete(int levelNumber) {
        var playerComponent = mScene.GetComponent<PlayerComponent>();
        if (playerComponent.GetComponentCount().Id == 0) {
            return;
        }

        var playerEntity = playerComponent.GetOwner(new ComponentManager<PlayerComponent>.Index(0));

        var input = mScene.GetComponent<InputComponent>();
        input.DestroyComponent(playerEntity);

        StopAllMovement();
        // The fade and the completion timer run side by side, and each takes about one second.
        StartCoroutine(FadeObstaclesAway());
        StartCoroutine(HandleLevelComplete());
    }

    private void StopAllMovement() {
        DestroyAllComponentsOfType<MovementComponent>();
        DestroyAllComponentsOfType<SpawnerComponent>();
        DestroyAllComponentsOfType<ProjectileSpawnerComponent>();
        DestroyAllComponentsOfType<ProjectileComponent>();
        DestroyAllComponentsOfType<NpcInputComponent>();
        DestroyAllComponentsOfType<EntityLifetimeComponent>();
        DestroyAllComponentsOfType<KillComponent>();
        DestroyAllComponentsOfType<ReappearanceComponent>();
        DestroyAllComponentsOfType<ReboundComponent>();
    }

    /// <summary>
    /// Owners are collected first because the loop re-reads GetComponentCount on every pass, and
    /// destroying inside it would change that count mid-scan.
    /// </summary>
    private void DestroyAllComponentsOfType<T>() where T : ComponentManager<T> {
        var entitiesToDestroy = new List<Entity>();

        var componentManager = mScene.GetComponent<T>();
        for (var i = new ComponentManager<T>.Index(0); i < componentManager.GetComponentCount(); ++i) {
            entitiesToDestroy.Add(componentManager.GetOwner(i));
        }
        foreach (var entity in entitiesToDestroy) {
            componentManager.DestroyComponent(entity);
        }
    }

    private IEnumerator FadeObstaclesAway() {
        var spritesToFade = new List<SpriteRenderer>();

        var playerComponent = mScene.GetComponent<PlayerComponent>();
        var positionComponent = mScene.GetComponent<PositionComponent>();

        // Every positioned entity except the player has its child sprites collected, so the player
        // stays visible.
        for (var i = new ComponentManager<PositionComponent>.Index(0); i < positionComponent.GetComponentCount(); ++i) {
            var entity = positionComponent.GetOwner(i);
            if (playerComponent.GetComponentIndexOptional(entity).IsValid()) {
                continue;
            }

            foreach (var spriteRenderer in positionComponent.mTransforms[i.Id].GetComponentsInChildren<SpriteRenderer>()) {
                spritesToFade.Add(spriteRenderer);
            }
        }

        // Alpha drops by the frame time on each frame and reaches zero after about one second: at
        // 60 fps each step is about 0.0167, so roughly 60 frames.
        var alpha = 1.0f;
        while (alpha > 0.0f) {
            alpha = Mathf.Max(0.0f, alpha - Time.deltaTime);

            foreach (var sprite in spritesToFade) {
                var color = sprite.color;
                color.a = alpha;
                sprite.color = color;
            }

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// The one-second wait lines up with the fade. With LevelCount 10, levels 0 to 8 run the
    /// transition; level 9 is the last and ends the game.
    /// </summary>
    private IEnumerator HandleLevelComplete() {
        yield return new WaitForSeconds(1.0f);

        if (ProfileState.CurrentLevel < LevelData.Instance.LevelCount - 1) {
            mLevelTransition.RunTransition(mScene);
        } else {
            ShowSkinUnlockedPopupIfEligible(() => {
                StartCoroutine(HandleGameCompleted());
            });
        }
    }

    /// <summary>
    /// Fired by the transition. It advances the profile level modulo the level count (3 becomes 4;
    /// with 10 levels, 9 would wrap to 0), then clears the level and reports success.
    /// </summary>
    private void OnLevelTransitionComplete() {
        ShowSkinUnlockedPopupIfEligible(() => {
            ProfileState.CurrentLevel = (ProfileState.CurrentLevel + 1) % LevelData.Instance.LevelCount;
            ResetLevel();
            NotifyLevelSuccessful();
        });
    }

    /// <summary>
    /// Waits for a click on the closing message before clearing the scene; BestLevel is set to the
    /// level count after listeners have been told the game is over.
    /// </summary>
    private IEnumerator HandleGameCompleted() {
        mNarrative.SetContents(NarrativeIcon.None, "New Levels Coming Soon!", string.Empty);
        yield return StartCoroutine(WaitForUserInput());
        yield return new WaitForEndOfFrame();
        ResetLevel();
        NotifyGameOver();
        ProfileState.BestLevel = LevelData.Instance.LevelCount;
    }

    /// <summary>
    /// Returns the player's x position, which is the angle around the shape that StartLevel takes
    /// as playerPosition; it must run while the player entity still exists.
    /// </summary>
    private float GetLastPlayerPosition() {
        var playerComponent = mScene.GetComponent<PlayerComponent>();
        var playerEntity = playerComponent.GetOwner(new ComponentManager<PlayerComponent>.Index(0));
        var positionComponent = mScene.GetComponent<PositionComponent>();
        var index = positionComponent.GetComponentIndex(playerEntity);
        return positionComponent.mPositions[index.Id].x;
    }

    /// <summary>
    /// Removes hazards and the player's control and line filling, then freezes its motion so the
    /// death plays out in place; the rest waits for the animation to finish.
    /// </summary>
    private void OnPlayerKilled(PlayerDeathInfo playerDeathInfo) {
        DestroyAllComponentsOfType<KillComponent>();
        DestroyAllComponentsOfType<ReappearanceComponent>();
        DestroyAllComponentsOfType<ProjectileSpawnerComponent>();
        DestroyAllComponentsOfType<SpawnerComponent>();

        var input = mScene.GetComponent<InputComponent>();
        input.DestroyComponent(playerDeathInfo.playerEntity);

        var lineFiller = mScene.GetComponent<LineFillerComponent>();
        lineFiller.DestroyComponent(playerDeathInfo.playerEntity);

        var movement = mScene.GetComponent<MovementComponent>();
        var movementIndex = movement.GetComponentIndex(playerDeathInfo.playerEntity);
        movement.mPerimeterVelocities[movementIndex.Id] = 0.0f;

        var physics = mScene.GetComponent<PhysicsComponent>();
        var physicsIndex = physics.GetComponentIndex(playerDeathInfo.playerEntity);
        // Only upward velocity survives: -3 becomes 0, and 2 stays 2.
        physics.mVerticalVelocities[physicsIndex.Id] = Mathf.Max(physics.mVerticalVelocities[physicsIndex.Id], 0.0f);

        if (Settings.IsVibrationEnabled) {
            Handheld.Vibrate();
        }

        AudioPlayer.Instance.PlayMusic(AudioClips.Instance.DeathMusic, PlayMode.Looped);
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.Death);
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.DeathVoice);

        // The death flow continues in OnAnimationComplete, which starts HandlePlayerKilled.
        AnimationCompletionEvent.OnAnimationComplete += OnAnimationComplete;
    }

    private void OnAnimationComplete() {
        // Unsubscribing first makes the handler run only once per death.
        AnimationCompletionEvent.OnAnimationComplete -= OnAnimationComplete;
        StartCoroutine(HandlePlayerKilled());
    }

    /// <summary>
    /// After a 0.1-second pause, all remaining movement stops and the revive state is reported
    /// before the code chooses between the revive popup and failure.
    /// </summary>
    private IEnumerator HandlePlayerKilled() {
        yield return new WaitForSeconds(0.1f);

        StopAllMovement();
        ReviveEventDispatcher.NotifyRevivePointReached(DetermineReviveState());

        if (CanRevive()) {
            PopupManager.Instance.OpenPopup(Popup.Revive);
        } else {
            ShowSkinUnlockedPopupIfEligible(() => {
                ResetLevel();
                NotifyLevelFailed();
            });
        }
        // The decrement happens on both branches, so a second death in the same level finds no
        // revives left.
        mRemainingRevives--;
    }

    /// <summary>
    /// Results other than Stop and Revive are ignored here.
    /// </summary>
    private void OnReviveResult(ReviveResult reviveResult) {
        if (reviveResult == ReviveResult.Stop) {
            ShowSkinUnlockedPopupIfEligible(() => {
                ResetLevel();
                NotifyLevelFailed();
            });
        } else if (reviveResult == ReviveResult.Revive) {
            Revive();
        }
    }

    /// <summary>
    /// The position is read before the entities are destroyed. Starting in Revive mode skips the
    /// interstitial and ResetLevel, so the fill progress carries over.
    /// </summary>
    private void Revive() {
        var playerPosition = GetLastPlayerPosition();
        mScene.GetEntityManager().DestroyAllEntities();
        StartLevel(ProfileState.CurrentLevel, LevelMode.Revive, playerPosition);
    }

    /// <summary>
    /// The checks run in a fixed order and report the first unmet condition: score first, then a
    /// used revive, then RvService availability.
    /// </summary>
    private ReviveState DetermineReviveState() {
        if (!HasMinimumScoreForRevive()) {
            return ReviveState.NotOffered;
        }

        if (mRemainingRevives == 0) {
            return ReviveState.AlreadyUsed;
        }

        if (!RvService.Instance.IsRvAvailable()) {
            return ReviveState.RvNotAvailable;
        }

        return ReviveState.Offered;
    }
 
    private bool CanRevive() {
        return HasMinimumScoreForRevive() && mRemainingRevives > 0 && RvService.Instance.IsRvAvailable();
    }
    
    /// <summary>
    /// On difficult levels the threshold drops by 0.1: a configured 0.5 becomes 0.4, so a fill of
    /// 0.45 qualifies there but not on a normal level.
    /// </summary>
    private bool HasMinimumScoreForRevive() {
        var minimumScoreToRevive = ReviveConfig.GetMinimumScoreForRevive();
        if (LevelData.Instance.GetDifficultyForLevel(ProfileState.CurrentLevel) == Difficulty.Difficult) {
            minimumScoreToRevive -= 0.1f;
        }

        return mLevelProgress.TotalFillPercentage >= minimumScoreToRevive;
    }

    /// <summary>
    /// Without a pending skin the callback runs at once; otherwise it waits in
    /// mPostSkinUnlockedPopupHandler until the popup closes.
    /// </summary>
    private void ShowSkinUnlockedPopupIfEligible(Action callback) {
        if (SkinState.PendingSkin != null) {
            mPostSkinUnlockedPopupHandler = callback;
            SkinUnlockedPopup.OnSkinUnlockedPopupClosed += OnSkinUnlockedPopupClosed;
            PopupManager.Instance.OpenPopup(Popup.SkinUnlocked);
        } else {
            callback();
        }
    }

    /// <summary>
    /// The field is cleared before the callback runs, so the callback can queue another popup
    /// without its own handler being wiped.
    /// </summary>
    private void OnSkinUnlockedPopupClosed() {
        SkinUnlockedPopup.OnSkinUnlockedPopupClosed -= OnSkinUnlockedPopupClosed;
        var callback = mPostSkinUnlockedPopupHandler;
        mPostSkinUnlockedPopupHandler = null;
        callback();
    }

    /// <summary>
    /// Polls once per frame and returns on the first frame in which a click is seen.
    /// </summary>
    private IEnumerator WaitForUserInput() {
        while (!InputManager.Instance.IsClick()) {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Clears all entities and level progress; the revive count and the profile level are left
    /// untouched.
    /// </summary>
    private void ResetLevel() {
        mScene.GetEntityManager().DestroyAllEntities();
        mScene.GetObject<LevelProgress>().Reset();
    }

    private void OnPopupOpened() {
        mArePopupsOpen = true;
    }

    private void OnAllPopupsClosed() {
        mArePopupsOpen = false;
    }

    /// <summary>
    /// Each Notify method raises its event only when a listener is attached.
    /// </summary>
    private void NotifyLevelStarted(LevelMode levelMode) {
        if (OnLevelStarted != null) {
           OnLevelStarted(levelMode);
        }
    }

    private void NotifyGameOver() {
        if (OnGameOver != null) {
            OnGameOver();
        }
    }

    private void NotifyLevelSuccessful() {
        if (OnLevelSuccessful != null) {
            OnLevelSuccessful();
        }
    }

    private void NotifyLevelFailed() {
        if (OnLevelFailed != null) {
            OnLevelFailed();
        }
    }

    private void NotifyLevelCancelled() {
        if (OnGameCancelled != null) {
            OnGameCancelled();
        }
    }
}
