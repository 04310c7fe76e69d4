// Stand-in for the engine's player, loading part: builds the game's scene as the engine would load
// it from its scene and asset files. Prefabs, skins, sprites and clips are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene {
	private static readonly Dictionary<string, GameObject> smObjects = new Dictionary<string, GameObject>();

	// The popup objects by (int)Popup.
	public static GameObject[] Popups { get; private set; }

	// A scene object by the name it was loaded with, or null.
	public static GameObject Find(string name) {
		return smObjects.GetValueOrDefault(name);
	}

	public static T Get<T>(string name) where T : Component {
		return Find(name).GetComponent<T>();
	}

	// The game scene, woken in an order that the Awake calls need (InputManager, PopupManager and
	// Statistics before their users).
	public static void Load() {
		BeginLoad();
		var factory = CreateFactory();
		Add<InputManager>("InputManager");

		var clips = Add<AudioClips>("Audio");
		foreach (var field in typeof(AudioClips).GetFields().Where(field => field.FieldType == typeof(AudioClip))) {
			field.SetValue(clips, AudioClip.Create(field.Name));
		}
		clips.Music = Array.ConvertAll(Enum.GetNames(typeof(Music)), name => AudioClip.Create(name + "Music"));
		Set(clips.gameObject.AddComponent<AudioPlayer>(),
			"mSoundSource", Add<AudioSource>("SoundSource"), "mMusicSource", Add<AudioSource>("MusicSource"));

		Set(Add<PopupManager>("PopupManager"), "mPopups", CreatePopups());
		var statistics = Add<Statistics>("Statistics");
		var skinUnlockController = Add<SkinUnlockController>("SkinUnlockController");
		var achievements = Add<SocialAchievementsController>("SocialAchievementsController");
		var levelShape = Add<LevelShape>("Level");
		var levelTransition = Add<LevelTransition>("LevelTransition");
		var gameRunController = Set(Add<GameRunController>("GameRunController"), "mLevelTransition", levelTransition);

		var narrativeView = Add<NarrativeView>("NarrativeView");
		var view = narrativeView.gameObject;
		var icons = ScriptableObject.CreateInstance<NarrativeIcons>();
		icons.Sprites = new[] { Sprite.Create("NextIcon"), Sprite.Create("RetryIcon") };
		Set(narrativeView, "mGameController", gameRunController,
			"mNarrativeIcons", icons, "mIcon", Child<Image>(view, "Icon"), "mText", Child<Text>(view, "Text"),
			"mSubtext", Child<Text>(view, "Subtext"), "mBubbleParticles", Create("BubbleParticles"));

		var page = Create("SkinsPage", typeof(RectTransform));
		((RectTransform)page.transform).sizeDelta = new Vector2(1000, 600);
		var content = CreateChild(page, "Pages", typeof(RectTransform));
		for (int i = 1; i <= 4; ++i) {
			CreateChild(content, "Page" + i, typeof(RectTransform));
		}
		page.AddComponent<ScrollRect>().content = (RectTransform)content.transform;
		page.AddComponent<PagingScroll>();

		Set(Add<GameController>("GameController"), "mGameRunController", gameRunController, "mFactory", factory,
			"mLevelShape", levelShape, "mNarrativeView", narrativeView, "mStatistics", statistics,
			"mSkinUnlockController", skinUnlockController, "mSocialAchievementsController", achievements,
			"mReviveSettings", new ReviveSettings {
				defaultOption = "default",
				options = new[] { new ReviveOption { optionId = "default", minimumScoreForRevive = 30 } }
			});
		Engine.EndLoad();
	}

	// The test scene: a Factory for the runner and the TestScene behaviour that previews it.
	public static void LoadTestScene() {
		BeginLoad();
		Set(Add<TestScene>("TestScene"), "mFactory", CreateFactory());
		Engine.EndLoad();
	}

	private static void BeginLoad() {
		Engine.Reset();
		smObjects.Clear();
		Engine.BeginLoad();
	}

	private static Factory CreateFactory() {
		return Set(Add<Factory>("Factory"), "mPrefabs", CreatePrefabs(), "mSkins", CreateSkins(), "mParentNode", Create("Entities").transform);
	}

	// One object per Popup value, named as the scripts (RestoreSuccessful: RestorePopup), hidden,
	// each with a background image over the whole 1080 x 1920 screen that catches the touches.
	private static GameObject[] CreatePopups() {
		Popups = Array.ConvertAll((Popup[])Enum.GetValues(typeof(Popup)), popup => {
			var name = (popup == Popup.RestoreSuccessful ? "Restore" : popup.ToString()) + "Popup";
			var gameObject = Create(name);
			var script = Type.GetType(name + ", Game");
			if (script != null) {
				gameObject.AddComponent(script);
			}
			return gameObject;
		});
		var revive = Popups[(int)Popup.Revive];
		Set(revive.GetComponent<RevivePopup>(), "mCloseButton", CreateChild(revive, "CloseButton"),
			"mCountdownText", Child<Text>(revive, "CountdownText"), "mCountdownFill", Child<Image>(revive, "CountdownFill"));
		var skinUnlocked = Popups[(int)Popup.SkinUnlocked];
		Set(skinUnlocked.GetComponent<SkinUnlockedPopup>(), "mSkinName", Child<Text>(skinUnlocked, "SkinName"));
		foreach (var popup in Popups) {
			var background = (RectTransform)CreateChild(popup, "Background", typeof(RectTransform)).transform;
			background.sizeDelta = new Vector2(1080, 1920);
			background.localPosition = new Vector2(540, 960);
			background.gameObject.AddComponent<Image>();
			popup.SetActive(false);
		}
		return Popups;
	}

	// Placeholder assets: a runner (body collider, a Figure whose animator ends the Death clip with
	// the completion event, dust, trail), an obstacle and a warning sign per EntityType.
	private static Prefabs CreatePrefabs() {
		var prefabs = ScriptableObject.CreateInstance<Prefabs>();
		var player = prefabs.Player = Body(Asset("Runner"), 0.4f, 0.5f);
		var figure = CreateChild(player, "Figure");
		figure.transform.localPosition = new Vector3(0, 0.5f);
		figure.AddComponent<SpriteRenderer>().sprite = Sprite.Create("Runner");
		figure.AddComponent<Animator>().SetClipEvent("Death", 1.0f, "NotifyAnimationComplete");
		figure.AddComponent<AnimationCompletionEvent>();
		Child<ParticleSystem>(player, "Dirt");
		Child<Trail>(player, "Trail");
		var types = Enum.GetNames(typeof(EntityType));
		prefabs.Entities = Array.ConvertAll(types, type => Draw(Body(Asset(type), 0.5f, type == "Projectile" ? 0 : 0.5f), "Sprite", type));
		prefabs.WarningSigns = Array.ConvertAll(types, type => Draw(Asset(type + "Sign"), "Sign", "WarningSign"));
		return prefabs;
	}

	// One asset per Skin, named as the skin: an outfit under the runner's Figure.
	private static SkinsHolder CreateSkins() {
		var skins = ScriptableObject.CreateInstance<SkinsHolder>();
		skins.Skins = Array.ConvertAll(Enum.GetNames(typeof(Skin)), name => {
			var skin = Asset(name);
			Draw(CreateChild(skin, "Figure"), name + "Outfit", name);
			return skin;
		});
		return skins;
	}

	// Adds a Body child with a trigger collider.
	private static GameObject Body(GameObject root, float radius, float height) {
		var body = CreateChild(root, "Body");
		body.transform.localPosition = new Vector3(0, height);
		body.AddComponent<CircleCollider2D>().radius = radius;
		body.AddComponent<Collision>();
		return root;
	}

	// Adds a child showing a sprite of that name.
	private static GameObject Draw(GameObject parent, string name, string sprite) {
		Child<SpriteRenderer>(parent, name).sprite = Sprite.Create(sprite);
		return parent;
	}

	// An object outside the scene, with all that is later put under it.
	private static GameObject Asset(string name) {
		var asset = new GameObject(name);
		Engine.MakeAsset(asset);
		return asset;
	}

	private static GameObject Create(string name, params Type[] components) {
		return smObjects[name] = new GameObject(name, components);
	}

	private static T Add<T>(string name) where T : Component {
		return Create(name).AddComponent<T>();
	}

	private static GameObject CreateChild(GameObject parent, string name, params Type[] components) {
		var child = new GameObject(name, components);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	private static T Child<T>(GameObject parent, string name) where T : Component {
		return CreateChild(parent, name).AddComponent<T>();
	}

	// Sets serialized fields, given as name and value pairs, as the engine does when it loads the scene.
	private static T Set<T>(T target, params object[] fields) {
		for (int i = 0; i < fields.Length; i += 2) {
			var name = (string)fields[i];
			var field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			(field ?? throw new MissingFieldException(target.GetType().Name, name)).SetValue(target, fields[i + 1]);
		}
		return target;
	}
}
