// Stand-in for the engine's player, input part: turns typed commands into the touches, button
// presses, drags and GUI clicks of frames of 1/60 s, and runs those frames.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Commands {
	public static void Wait(int frames) {
		for (int i = 0; i < frames; ++i) {
			Engine.Step(1.0f / 60.0f);
		}
	}

	public static void Tap() {
		Hold(1);
	}

	// A touch that begins, stays for frames - 1 more frames and ends in the frame after.
	public static void Hold(int frames) {
		for (int i = 0; i <= frames; ++i) {
			var phase = i == 0 ? TouchPhase.Began : i < frames ? TouchPhase.Stationary : TouchPhase.Ended;
			Input.SetTouches(new Touch { phase = phase, position = new Vector2(540, 960) });
			Wait(1);
		}
	}

	// A UI button: calls the public method of a behaviour on the named object, then runs a frame.
	// The argument is converted to the parameter's type (an enum by its name).
	public static void Press(string objectName, string methodName, string argument = null) {
		foreach (var behaviour in Shown(objectName).GetComponents<MonoBehaviour>()) {
			var method = behaviour.GetType().GetMethod(methodName);
			if (method != null) {
				var type = method.GetParameters().FirstOrDefault()?.ParameterType;
				method.Invoke(behaviour, type == null ? null : new[] { type.IsEnum ? Enum.Parse(type, argument, true) :
					Convert.ChangeType(argument, type, CultureInfo.InvariantCulture) });
				Wait(1);
				return;
			}
		}
		throw new ArgumentException(objectName + " has no button " + methodName);
	}

	// Drags the object by dx pixels spread over the given frames, then lifts the finger in the
	// next frame; the lift carries the last frame's move, so a fast drag is a flick.
	public static void Drag(string objectName, float dx, int frames = 1) {
		var target = Shown(objectName);
		var eventData = new PointerEventData { delta = new Vector2(dx / frames, 0) };
		Send<IBeginDragHandler>(target, handler => handler.OnBeginDrag(eventData));
		for (int i = 0; i < frames; ++i) {
			Wait(1);
			Send<IDragHandler>(target, handler => handler.OnDrag(eventData));
		}
		Wait(1);
		Send<IEndDragHandler>(target, handler => handler.OnEndDrag(eventData));
	}

	public static void Click(float x, float y, string text = null) {
		GUI.SetClick(new Vector2(x, y), text);
		Wait(1);
	}

	// Runs one typed command; false for quit.
	public static bool Execute(string line) {
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Func<int, float> number = index => float.Parse(words[index], CultureInfo.InvariantCulture);
		Func<int, int, int> count = (index, otherwise) => words.Length > index ? (int)number(index) : otherwise;
		switch (words.Length > 0 ? words[0] : "") {
			case "": break;
			case "tap": Tap(); break;
			case "hold": Hold(count(1, 30)); break;
			case "wait": Wait(count(1, 1)); break;
			case "press": Press(words[1], words[2], words.Length > 3 ? words[3] : null); break;
			case "drag": Drag(words[1], number(2), count(3, 1)); break;
			case "click": Click(number(1), number(2), words.Length > 3 ? string.Join(" ", words.Skip(3)) : null); break;
			case "video": RvService.Instance.SetRvAvailable(words.Length < 2 || words[1] != "off"); break;
			case "quit": return false;
			default: throw new ArgumentException("unknown command " + words[0]);
		}
		return true;
	}

	private static void Send<T>(GameObject target, Action<T> call) {
		foreach (var handler in target.GetComponents<T>()) {
			call(handler);
		}
	}

	private static GameObject Shown(string objectName) {
		var gameObject = GameScene.Find(objectName);
		if (gameObject == null || !gameObject.activeInHierarchy) {
			throw new ArgumentException(objectName + " is not shown");
		}
		return gameObject;
	}
}
