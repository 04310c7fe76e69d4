// Stand-in for the engine's player, input part: turns typed commands into the touches, button
// presses, drags and GUI clicks of frames of 1/60 s, and runs those frames.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Commands {
    public const float FRAME_TIME = 1.0f / 60.0f;

    private static readonly Vector2 TOUCH_POSITION = new Vector2(540, 960);

    public static void Wait(int frames) {
        for (int i = 0; i < frames; ++i) {
            Engine.Step(FRAME_TIME);
        }
    }

    public static void Tap() {
        Hold(1);
    }

    /// <summary>
    /// A touch that begins, stays for frames - 1 more frames and ends in the frame after.
    /// </summary>
    public static void Hold(int frames) {
        Touch(TouchPhase.Began);
        for (int i = 1; i < frames; ++i) {
            Touch(TouchPhase.Stationary);
        }
        Touch(TouchPhase.Ended);
    }

    /// <summary>
    /// A UI button: calls the public method of a behaviour on the named object, then runs a frame.
    /// </summary>
    public static void Press(string objectName, string methodName, string argument = null) {
        var gameObject = FindShown(objectName);
        foreach (var behaviour in gameObject.GetComponents<MonoBehaviour>()) {
            var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public);
            if (method != null) {
                var parameters = method.GetParameters();
                var arguments = parameters.Length == 0 ? new object[0] :
                    new[] { Convert.ChangeType(argument, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
                method.Invoke(behaviour, arguments);
                Wait(1);
                return;
            }
        }
        throw new ArgumentException(objectName + " has no button " + methodName);
    }

    /// <summary>
    /// Drags the object by dx pixels spread over the given frames, then lifts the finger in the
    /// next frame; the lift carries the last frame's move, so a fast drag is a flick.
    /// </summary>
    public static void Drag(string objectName, float dx, int frames) {
        var gameObject = FindShown(objectName);
        var eventData = new PointerEventData();
        foreach (var handler in gameObject.GetComponents<IBeginDragHandler>()) {
            handler.OnBeginDrag(eventData);
        }
        eventData.delta = new Vector2(dx / frames, 0);
        for (int i = 0; i < frames; ++i) {
            Wait(1);
            foreach (var handler in gameObject.GetComponents<IDragHandler>()) {
                handler.OnDrag(eventData);
            }
        }
        Wait(1);
        foreach (var handler in gameObject.GetComponents<IEndDragHandler>()) {
            handler.OnEndDrag(eventData);
        }
    }

    public static void Click(float x, float y, string text = null) {
        GUI.SetClick(new Vector2(x, y), text);
        Wait(1);
    }

    /// <summary>
    /// Runs one typed command; false for quit.
    /// </summary>
    public static bool Execute(string line) {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) {
            return true;
        }
        switch (words[0]) {
            case "tap":
                Tap();
                break;
            case "hold":
                Hold(Number(words, 1, 30));
                break;
            case "wait":
                Wait(Number(words, 1, 1));
                break;
            case "press":
                Press(words[1], words[2], words.Length > 3 ? words[3] : null);
                break;
            case "drag":
                Drag(words[1], float.Parse(words[2], CultureInfo.InvariantCulture), Number(words, 3, 1));
                break;
            case "click":
                Click(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture),
                    words.Length > 3 ? string.Join(" ", words, 3, words.Length - 3) : null);
                break;
            case "video":
                RvService.Instance.SetRvAvailable(words.Length < 2 || words[1] != "off");
                break;
            case "quit":
                return false;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
        return true;
    }

    private static int Number(string[] words, int index, int defaultValue) {
        return words.Length > index ? int.Parse(words[index]) : defaultValue;
    }

    private static void Touch(TouchPhase phase) {
        Input.SetTouches(new Touch { phase = phase, fingerId = 0, position = TOUCH_POSITION });
        Wait(1);
    }

    private static GameObject FindShown(string objectName) {
        var gameObject = GameScene.Find(objectName);
        if (gameObject == null || !gameObject.activeInHierarchy) {
            throw new ArgumentException(objectName + " is not shown");
        }
        return gameObject;
    }
}
