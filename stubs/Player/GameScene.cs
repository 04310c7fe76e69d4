// Stand-in for the engine's player, loading part: builds the game's scene as the engine would load
// it from its scene and asset files. Prefabs, skins, sprites and clips are blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene {
    private const float DEATH_CLIP_LENGTH = 1.0f;

    private static Dictionary<string, GameObject> smObjects = new Dictionary<string, GameObject>();

    /// <summary>
    /// A scene object by the name it was loaded with.
    /// </summary>
    public static GameObject Find(string name) {
        GameObject gameObject;
        return smObjects.TryGetValue(name, out gameObject) ? gameObject : null;
    }

    public static T Get<T>(string name) where T : Component {
        return Find(name).GetComponent<T>();
    }

    /// <summary>
    /// The game scene: every behaviour of the game with its serialized fields, woken in an order
    /// that their Awake calls need (InputManager, PopupManager and Statistics before their users).
    /// </summary>
    public static void Load() {
        BeginLoad();
        var prefabs = CreatePrefabs();
        var skins = CreateSkins();

        Create("InputManager").AddComponent<InputManager>();

        var audio = Create("Audio");
        var clips = audio.AddComponent<AudioClips>();
        foreach (var field in typeof(AudioClips).GetFields()) {
            if (field.FieldType == typeof(AudioClip)) {
                field.SetValue(clips, AudioClip.Create(field.Name));
            }
        }
        clips.Music = Array.ConvertAll(Enum.GetNames(typeof(Music)), name => AudioClip.Create(name + "Music"));
        var audioPlayer = audio.AddComponent<AudioPlayer>();
        Set(audioPlayer, "mSoundSource", Create("SoundSource").AddComponent<AudioSource>());
        Set(audioPlayer, "mMusicSource", Create("MusicSource").AddComponent<AudioSource>());

        var popupManager = Create("PopupManager").AddComponent<PopupManager>();

        var statistics = Create("Statistics").AddComponent<Statistics>();
        var skinUnlockController = Create("SkinUnlockController").AddComponent<SkinUnlockController>();
        var achievements = Create("SocialAchievementsController").AddComponent<SocialAchievementsController>();

        var levelShape = Create("Level").AddComponent<LevelShape>();
        var levelTransition = Create("LevelTransition").AddComponent<LevelTransition>();
        var factory = CreateFactory(prefabs, skins);

        var gameRunController = Create("GameRunController").AddComponent<GameRunController>();
        Set(gameRunController, "mLevelTransition", levelTransition);

        var narrativeView = Create("NarrativeView").AddComponent<NarrativeView>();
        var icons = ScriptableObject.CreateInstance<NarrativeIcons>();
        icons.Sprites = new[] { Sprite.Create("NextIcon"), Sprite.Create("RetryIcon") };
        Set(narrativeView, "mGameController", gameRunController);
        Set(narrativeView, "mNarrativeIcons", icons);
        Set(narrativeView, "mIcon", CreateChild(narrativeView.gameObject, "Icon").AddComponent<Image>());
        Set(narrativeView, "mText", CreateChild(narrativeView.gameObject, "Text").AddComponent<Text>());
        Set(narrativeView, "mSubtext", CreateChild(narrativeView.gameObject, "Subtext").AddComponent<Text>());
        Set(narrativeView, "mBubbleParticles", Create("BubbleParticles"));

        Set(popupManager, "mPopups", CreatePopups());
        CreateSkinsPage();

        var gameController = Create("GameController").AddComponent<GameController>();
        Set(gameController, "mGameRunController", gameRunController);
        Set(gameController, "mFactory", factory);
        Set(gameController, "mLevelShape", levelShape);
        Set(gameController, "mNarrativeView", narrativeView);
        Set(gameController, "mStatistics", statistics);
        Set(gameController, "mSkinUnlockController", skinUnlockController);
        Set(gameController, "mSocialAchievementsController", achievements);
        Set(gameController, "mReviveSettings", new ReviveSettings {
            defaultOption = "default",
            options = new[] { new ReviveOption { optionId = "default", minimumScoreForRevive = 30 } }
        });
        Engine.EndLoad();
    }

    /// <summary>
    /// The test scene: a Factory for the runner and the TestScene behaviour that previews it.
    /// </summary>
    public static void LoadTestScene() {
        BeginLoad();
        var factory = CreateFactory(CreatePrefabs(), CreateSkins());
        Set(Create("TestScene").AddComponent<TestScene>(), "mFactory", factory);
        Engine.EndLoad();
    }

    private static void BeginLoad() {
        Engine.Reset();
        smObjects.Clear();
        Engine.BeginLoad();
    }

    private static Factory CreateFactory(Prefabs prefabs, SkinsHolder skins) {
        var factory = Create("Factory").AddComponent<Factory>();
        Set(factory, "mPrefabs", prefabs);
        Set(factory, "mSkins", skins);
        Set(factory, "mParentNode", Create("Entities").transform);
        return factory;
    }

    private static GameObject[] CreatePopups() {
        var popups = new GameObject[Enum.GetValues(typeof(Popup)).Length];
        foreach (Popup popup in Enum.GetValues(typeof(Popup))) {
            var name = (popup == Popup.RestoreSuccessful ? "Restore" : popup.ToString()) + "Popup";
            var gameObject = Create(name);
            popups[(int)popup] = gameObject;
            var script = Type.GetType(name + ", Game");
            if (script != null) {
                gameObject.AddComponent(script);
            }
        }

        var revivePopup = popups[(int)Popup.Revive].GetComponent<RevivePopup>();
        Set(revivePopup, "mCloseButton", CreateChild(revivePopup.gameObject, "CloseButton"));
        Set(revivePopup, "mCountdownText", CreateChild(revivePopup.gameObject, "CountdownText").AddComponent<Text>());
        Set(revivePopup, "mCountdownFill", CreateChild(revivePopup.gameObject, "CountdownFill").AddComponent<Image>());
        var skinUnlockedPopup = popups[(int)Popup.SkinUnlocked].GetComponent<SkinUnlockedPopup>();
        Set(skinUnlockedPopup, "mSkinName", CreateChild(skinUnlockedPopup.gameObject, "SkinName").AddComponent<Text>());

        foreach (var popup in popups) {
            popup.SetActive(false);
        }
        return popups;
    }

    private static void CreateSkinsPage() {
        var page = new GameObject("SkinsPage", typeof(RectTransform));
        smObjects[page.name] = page;
        ((RectTransform)page.transform).sizeDelta = new Vector2(1000, 600);
        var content = new GameObject("Pages", typeof(RectTransform));
        content.transform.SetParent(page.transform, false);
        for (int i = 1; i <= 4; ++i) {
            new GameObject("Page" + i, typeof(RectTransform)).transform.SetParent(content.transform, false);
        }
        page.AddComponent<ScrollRect>().content = (RectTransform)content.transform;
        page.AddComponent<PagingScroll>();
    }

    /// <summary>
    /// Placeholder prefabs: a runner with a body collider, an animator whose Death clip ends with
    /// the completion event, dust and trail; one obstacle and one warning sign per EntityType.
    /// </summary>
    private static Prefabs CreatePrefabs() {
        var prefabs = ScriptableObject.CreateInstance<Prefabs>();
        var player = new GameObject("Runner");
        AddBody(player, 0.4f, 0.5f);
        var figure = CreateChild(player, "Figure");
        figure.transform.localPosition = new Vector3(0, 0.5f);
        figure.AddComponent<SpriteRenderer>().sprite = Sprite.Create("Runner");
        figure.AddComponent<Animator>().SetClipEvent("Death", DEATH_CLIP_LENGTH, "NotifyAnimationComplete");
        figure.AddComponent<AnimationCompletionEvent>();
        CreateChild(player, "Dirt").AddComponent<ParticleSystem>();
        CreateChild(player, "Trail").AddComponent<Trail>();
        prefabs.Player = MakeAsset(player);

        var types = Enum.GetNames(typeof(EntityType));
        prefabs.Entities = Array.ConvertAll(types, type => {
            var entity = new GameObject(type);
            AddBody(entity, 0.5f, type == "Projectile" ? 0.0f : 0.5f).AddComponent<SpriteRenderer>().sprite = Sprite.Create(type);
            return MakeAsset(entity);
        });
        prefabs.WarningSigns = Array.ConvertAll(types, type => {
            var sign = new GameObject(type + "Sign");
            CreateChild(sign, "Sign").AddComponent<SpriteRenderer>().sprite = Sprite.Create("WarningSign");
            return MakeAsset(sign);
        });
        return prefabs;
    }

    /// <summary>
    /// One node tree per Skin, named as the skin: an outfit under the runner's Figure.
    /// </summary>
    private static SkinsHolder CreateSkins() {
        var skins = ScriptableObject.CreateInstance<SkinsHolder>();
        skins.Skins = Array.ConvertAll(Enum.GetNames(typeof(Skin)), name => {
            var skin = new GameObject(name);
            var outfit = CreateChild(CreateChild(skin, "Figure"), name + "Outfit");
            outfit.AddComponent<SpriteRenderer>().sprite = Sprite.Create(name);
            return MakeAsset(skin);
        });
        return skins;
    }

    private static GameObject AddBody(GameObject root, float radius, float height) {
        var body = CreateChild(root, "Body");
        body.transform.localPosition = new Vector3(0, height);
        body.AddComponent<CircleCollider2D>().radius = radius;
        body.AddComponent<Collision>();
        return body;
    }

    private static GameObject MakeAsset(GameObject root) {
        Engine.MakeAsset(root);
        return root;
    }

    private static GameObject Create(string name) {
        var gameObject = new GameObject(name);
        smObjects[name] = gameObject;
        return gameObject;
    }

    private static GameObject CreateChild(GameObject parent, string name) {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>
    /// Sets a serialized field, as the engine does when it loads the scene.
    /// </summary>
    private static void Set(object target, string fieldName, object value) {
        for (var type = target.GetType(); type != null; type = type.BaseType) {
            var field = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null) {
                field.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, fieldName);
    }
}
