/*
 * Invokes UnityAction delegates only when they are non-null, so unassigned callbacks are skipped
 * silently.
 */
using UnityEngine.Events;

public static class ExtensionUnityAction {
    public static void SafeInvoke(this UnityAction action) {
        if (action != null) action();
    }
    public static void SafeInvoke<T>(this UnityAction<T> action, T t) {
        if (action != null) action(t);
    }
}
