using UnityEngine;

/// <summary>
/// The scene's bootstrap. Start, which runs after every Awake, builds the Scene (components,
/// systems in the order they run, shared objects) and hands it to every part that needs it. Then
/// it leads the flow: the coming level's narrative waits for a tap that starts the level, New, or
/// Retry after a failure.
/// </summary>
public class GameController : MonoBehaviour {
    private const int MAX_ENTITIES = 256;

    [SerializeField]
    private GameRunController mGameRunController;
    [SerializeField]
    private Factory mFactory;
    [SerializeField]
    private LevelShape mLevelShape;
    [SerializeField]
    private NarrativeView mNarrativeView;
    [SerializeField]
    private Statistics mStatistics;
    [SerializeField]
    private SkinUnlockController mSkinUnlockController;
    [SerializeField]
    private SocialAchievementsController mSocialAchievementsController;
    [SerializeField]
    private ReviveSettings mReviveSettings;

    private Scene mScene;
    private GameState mState = GameState.Title;

    public GameState State {
        get { return mState; }
    }

    private void Start() {
        mScene = CreateScene();
        ReviveConfig.SetReviveSettings(mReviveSettings);

        mFactory.Init(mScene);
        mGameRunController.Init(mScene);
        mNarrativeView.Init(mScene);
        mStatistics.Init(mScene);
        mSkinUnlockController.Init(mScene);
        mSocialAchievementsController.Init(mScene);

        // Subscribed after NarrativeView, so a narrative shown here comes after its Hide.
        mGameRunController.OnLevelStarted += OnLevelStarted;
        mGameRunController.OnLevelSuccessful += OnLevelSuccessful;
        mGameRunController.OnLevelFailed += OnLevelFailed;
        mGameRunController.OnGameOver += OnBackToTitle;
        mGameRunController.OnGameCancelled += OnBackToTitle;

        SocialAchievementsService.Instance.SignIn();
        WaitForLevelStart(NarrativeIcon.Next, LevelMode.New);
    }

    private Scene CreateScene() {
        var scene = new Scene(MAX_ENTITIES);
        scene.AddComponent(new PositionComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new FacingComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new ColliderComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new ReappearanceComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new KillComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new IndexComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new MovementComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new PhysicsComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new JumpComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new NpcInputComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new ProjectileSpawnerComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new ProjectileComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new EntityLifetimeComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new ReboundComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new PlayerComponent(scene, 1));
        scene.AddComponent(new LineFillerComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new InputComponent(scene, 1));
        scene.AddComponent(new PlayerAnimationComponent(scene, 1));
        scene.AddComponent(new DirtTrailComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new StepsSoundComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new EntityDefinitionComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new SpawnerComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new TutorialRevolutionComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new BlinkComponent(scene, MAX_ENTITIES));
        scene.AddComponent(new InteractiveTutorialComponent(scene));

        scene.AddObject(new LevelProgress());
        scene.AddObject(new LevelColors());
        scene.AddObject(mLevelShape);
        scene.AddObject(new Narrative());
        scene.AddObject(new InteractionPointNotifier());
        scene.AddObject(mFactory);
        scene.AddObject(mGameRunController);

        // Systems come after the objects, as some take objects or events in their constructors.
        // Kill and rebound read the collisions recorded after the last frame before they are
        // cleared; placing runs last so this frame's overlaps see this frame's places.
        scene.AddSystem(new InputSystem(scene));
        scene.AddSystem(new InteractiveTutorialSystem(scene));
        scene.AddSystem(new NpcInputSystem(scene));
        scene.AddSystem(new KillSystem(scene));
        scene.AddSystem(new ReboundSystem(scene));
        scene.AddSystem(new CollisionSystem(scene));
        scene.AddSystem(new JumpSystem(scene));
        scene.AddSystem(new MovementSystem(scene));
        scene.AddSystem(new ProjectileSystem(scene));
        scene.AddSystem(new LineFillerSystem(scene));
        scene.AddSystem(new StepsSoundSystem(scene));
        scene.AddSystem(new DirtTrailSystem(scene));
        scene.AddSystem(new SpawnerSystem(scene));
        scene.AddSystem(new ReappearanceSystem(scene));
        scene.AddSystem(new ProjectileSpawnerSystem(scene));
        scene.AddSystem(new EntityLifetimeSystem(scene));
        scene.AddSystem(new BlinkSystem(scene));
        scene.AddSystem(new PlayerAnimationSystem(scene));
        scene.AddSystem(new PositionSystem(scene));
        return scene;
    }

    private void OnLevelStarted(LevelMode levelMode) {
        mState = GameState.InGame;
    }

    private void OnLevelSuccessful() {
        mState = GameState.LevelSuccessful;
        WaitForLevelStart(NarrativeIcon.Next, LevelMode.New);
    }

    private void OnLevelFailed() {
        mState = GameState.LevelFailed;
        WaitForLevelStart(NarrativeIcon.Retry, LevelMode.Retry);
    }

    private void OnBackToTitle() {
        mState = GameState.Title;
        WaitForLevelStart(NarrativeIcon.Next, LevelMode.New);
    }

    /// <summary>
    /// Started on GameRunController, so StopLevel's StopAllCoroutines also ends the wait.
    /// </summary>
    private void WaitForLevelStart(NarrativeIcon icon, LevelMode levelMode) {
        var narrative = mScene.GetObject<Narrative>();
        narrative.SetContents(icon, LevelData.Instance.GetNarrativeForLevelIndex(ProfileState.CurrentLevel));
        mGameRunController.StartCoroutine(mGameRunController.WaitForUserInputAndStartGame(levelMode));
    }
}
