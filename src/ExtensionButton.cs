/*
 * Replaces, adds or adds single-use click listeners on a Button. Each helper returns the same
 * button for chaining.
 */
using UnityEngine.Events;
using UnityEngine.UI;

public static class ExtensionButton {
    /// <summary>
    /// 设置 ButtonEvent
    /// </summary>
    public static Button SetButtonEvent(this Button button, UnityAction onClick) {
        // A new event object drops every earlier listener, including any set in the inspector.
        button.onClick = new Button.ButtonClickedEvent();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// 添加 ButtonEvent
    /// </summary>
    public static Button AddButtonEvent(this Button button, UnityAction onClick) {
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// 添加 ButtonEvent(一次性)
    /// </summary>
    public static Button AddButtonEventOnetime(this Button button, UnityAction onClick) {
        // After +=, onClick holds the combined delegate. That same combined delegate is added and
        // later removed, so the removal matches. It runs after the original callback.
        onClick += delegate { button.onClick.RemoveListener(onClick); };
        button.onClick.AddListener(onClick);
        return button;
    }
}
