// Stand-in for the engine's player: loads the game scene (or, with the argument TestScene, the test
// scene), reads one command a line from standard input and prints what a screen would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	private static readonly List<string> smSounds = new List<string>();
	private static Scene smScene;
	private static PagingScroll smPaging;

	public static void Main(string[] args) {
		var isTestScene = args.Contains("TestScene");
		if (isTestScene) {
			GameScene.LoadTestScene();
		} else {
			GameScene.Load();
		}
		AudioSource.OnPlayed += (source, clip) => {
			if (source.loop) {
				Log("music: " + clip.name);
			} else {
				smSounds.Add(clip.name);
			}
		};
		Log("Commands: tap, hold N, wait N, press OBJECT METHOD [ARG], drag OBJECT DX [FRAMES], click X Y [TEXT], video on|off, quit");
		Commands.Wait(1);
		if (!isTestScene) {
			Subscribe();
		}
		Print(isTestScene);
		string line;
		// Unlike the engine's player, which runs frames on its own clock, game time here only
		// moves while a command runs frames. Between input lines the game stands still.
		while ((line = Console.ReadLine()) != null) {
			Log("> " + line);
			try {
				if (!Commands.Execute(line)) {
					break;
				}
			} catch (Exception exception) {
				Log("error: " + (exception.InnerException ?? exception).Message);
			}
			Print(isTestScene);
		}
	}

	private static void Log(string text) {
		Console.WriteLine(text);
	}

	// Events a player would notice are printed as they happen; the scene exists after the first
	// frame, when GameController.Start has built it.
	private static void Subscribe() {
		var gameRunController = GameScene.Get<GameRunController>("GameRunController");
		var scene = smScene = gameRunController.Scene;
		gameRunController.OnLevelStarted += mode => Log($"level {ProfileState.CurrentLevel + 1} started ({mode}), radius {scene.GetObject<LevelShape>().Radius}");
		gameRunController.OnLevelSuccessful += () => Log("level successful");
		gameRunController.OnLevelFailed += () => Log("level failed");
		gameRunController.OnGameOver += () => Log("game over, best level " + ProfileState.BestLevel);
		gameRunController.OnGameCancelled += () => Log("level cancelled");
		scene.GetSystem<KillSystem>().OnPlayerKilled += info => Log($"runner killed by {info.obstacleType} #{info.obstacleIndex}");
		scene.GetObject<LevelProgress>().OnComplete += level => Log("ring full");
		var colors = scene.GetObject<LevelColors>();
		colors.OnColorsChanged += () => Log($"colours {colors.Color1} {colors.Color2} shadow {colors.ShadowColor}");
		PopupManager.Instance.OnPopupOpened += () => Log("popup opened");
		PopupManager.Instance.OnAllPopupsClosed += () => Log("all popups closed");
		RevivePopup.OnReviveResult += result => Log("revive result " + result);
		UiEventDispatcher.OnButtonClick += click => Log($"click {click.buttonName} in {click.location}");
		smPaging = GameScene.Get<PagingScroll>("SkinsPage");
		smPaging.OnPageChanged += () => Log("page changed to " + smPaging.CurrentPage);
		var statistics = Statistics.Instance;
		statistics.OnTotalDeathCountChanged += count => Log("statistics: deaths " + count);
		statistics.OnReviveCountChanged += count => Log("statistics: revives " + count);
		statistics.OnLevelsPassedTodayChanged += count => Log("statistics: levels passed today " + count);
		statistics.OnSkinPlayCountChanged += count => Log("statistics: skins played " + count);
	}

	// Sounds, then the test scene's runner or the game's status line (open popups with their text,
	// fill and close button; the narrative view with subtext, icon and bubbles), every placed entity
	// on the ring and a moved skins page.
	private static void Print(bool isTestScene) {
		if (smSounds.Count > 0) {
			Log("sounds: " + string.Join(", ", smSounds.GroupBy(name => name).Select(group => group.Key + (group.Count() > 1 ? " x" + group.Count() : ""))));
			smSounds.Clear();
		}
		if (isTestScene) {
			var runner = GameScene.Find("TestScene").transform.GetChild(0);
			var animator = runner.GetComponentInChildren<Animator>();
			Log($"runner: {runner.Find("Figure").GetChild(0).name.Replace("(Clone)", "")}, scale {runner.localScale.x:0.00}, " +
				$"LevelCompleted {animator.GetInteger("LevelCompleted")}, Death {animator.GetInteger("Death")}");
			return;
		}
		var popups = GameScene.Popups.Where(popup => popup.activeSelf).Select(popup => {
			var text = popup.GetComponentInChildren<Text>();
			var fill = popup.transform.Find("CountdownFill")?.GetComponent<Image>();
			var close = popup.transform.Find("CloseButton");
			return popup.name.Replace("Popup", "") + (text != null ? " " + text.text : "") + (fill != null ? $"s, fill {fill.fillAmount:0.00}" : "") +
				(close != null && close.gameObject.activeSelf ? ", close button" : "");
		});
		var view = GameScene.Find("NarrativeView").transform;
		Func<string, string> text = name => view.Find(name).GetComponent<Text>().text;
		var icon = view.Find("Icon").GetComponent<Image>();
		var narrative = view.gameObject.activeSelf ? $"\"{text("Text")}\" {text("Subtext")}{(text("Subtext") == "" ? "" : " ")}" +
			$"[{(icon.enabled ? icon.sprite.name : "no icon")}{(GameScene.Find("BubbleParticles").activeSelf ? ", bubbles" : "")}]" : "-";
		Log(string.Format("[{0:0.00}s] level {1}/{2} | {3} | progress {4:0}% | popup {5} | narrative {6}", Time.time,
			ProfileState.CurrentLevel + 1, LevelData.Instance.LevelCount, GameScene.Get<GameController>("GameController").State,
			smScene.GetObject<LevelProgress>().TotalFillPercentage * 100, popups.Any() ? string.Join("; ", popups) : "-", narrative));

		var position = smScene.GetComponent<PositionComponent>();
		var radius = smScene.GetObject<LevelShape>().Radius;
		var entities = new List<string>();
		for (var i = new ComponentManager<PositionComponent>.Index(0); i < position.GetComponentCount(); ++i) {
			var transform = position.mTransforms[i.Id];
			var height = radius - position.mPositions[i.Id].y;
			entities.Add($"{transform.name.Replace("(Clone)", "")} {position.mPositions[i.Id].x * Mathf.Rad2Deg:0}°" +
				(Mathf.Abs(height) > 0.01f ? $" h{height:0.00}" : "") +
				(transform.GetComponentsInChildren<SpriteRenderer>().Any(sprite => sprite.enabled) ? "" : " (hidden)"));
		}
		Log("ring: " + (entities.Count > 0 ? string.Join(" | ", entities) : "empty"));

		var x = smPaging.GetComponent<ScrollRect>().content.localPosition.x;
		if (Mathf.Abs(x) >= 0.5f) {
			Log($"skins page {smPaging.CurrentPage}, x {x:0}");
		}
	}
}
