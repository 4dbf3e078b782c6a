// Stand-in for BoneLib, the game's modding library: not the library, only the members QuickItem and its host use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BoneLib
{
    public class Hand
    {
        public Transform transform = new GameObject().transform;
        public GameObject m_CurrentAttachedGO;
    }

    public static class Player
    {
        public static Hand LeftHand { get; set; }
        public static Hand RightHand { get; set; }
        public static Transform Head { get; set; }
        public static bool HandsExist => LeftHand != null && RightHand != null;
    }

    public class LevelInfo
    {
        public readonly string title;

        public LevelInfo(string title) => this.title = title;
    }

    public static class Hooking
    {
        public static event Action<LevelInfo> OnLevelLoaded;

        public static void LevelLoaded(LevelInfo info)
        {
            Console.WriteLine($"Level loaded: {info.title}");
            OnLevelLoaded?.Invoke(info);
        }
    }
}

namespace BoneLib.BoneMenu
{
    public class Element
    {
        public string ElementName { get; set; }
    }

    public class Page : Element
    {
        public static Page Root { get; } = new Page();

        public List<Element> Elements { get; } = new List<Element>();

        private T Add<T>(T element, string name) where T : Element
        {
            element.ElementName = name;
            Elements.Add(element);
            return element;
        }

        /// <summary>
        /// The colour is dropped here, whereas BoneMenu uses it to tint the element.
        /// </summary>
        public Page CreatePage(string name, Color color) => Add(new Page(), name);

        public FunctionElement CreateFunction(string name, Color color, Action action) =>
            Add(new FunctionElement { Action = action }, name);

        public FloatElement CreateFloat(string name, Color color, float startingValue, float increment,
            float minValue, float maxValue, Action<float> callback) =>
            Add(new FloatElement { Value = startingValue, Increment = increment, MinValue = minValue, MaxValue = maxValue, Callback = callback }, name);
    }

    public class FunctionElement : Element
    {
        public Action Action;

        public void Press() => Action();
    }

    public class FloatElement : Element
    {
        public float Value, Increment, MinValue, MaxValue;
        public Action<float> Callback;

        public void Step(int direction)
        {
            Value = Math.Clamp(Value + direction * Increment, MinValue, MaxValue);
            Callback(Value);
        }
    }
}

namespace BoneLib.Notifications
{
    public enum NotificationType { Information, Warning, Success }

    public class NotificationText
    {
        public string Text { get; set; }
    }

    public class Notification
    {
        public NotificationText Title { get; set; }
        public NotificationText Message { get; set; }
        public NotificationType Type { get; set; }
        public bool ShowTitleOnPopup { get; set; }
        public float PopupLength { get; set; }
    }

    public static class Notifier
    {
        /// <summary>
        /// Only the type, title and message go to the console here, whereas BoneLib shows an
        /// in-game popup, which ShowTitleOnPopup and PopupLength shape.
        /// </summary>
        public static void Send(Notification notification) =>
            Console.WriteLine($"[{notification.Type}] {notification.Title.Text}: {notification.Message.Text}");
    }
}
