using System;

using UnityEngine;

public static class ExtensionEqua {
    /// <summary>
    /// 判断两个 int 值是否相等
    /// </summary>
    /// <param name="i1"></param>
    /// <param name="i2"></param>
    /// <param name="accuracy">精度</param>
    /// <returns></returns>
    public static bool Equal(this int i1, int i2, int accuracy = 0) {
        // The bound is inclusive, so accuracy 0 means exact equality only.
        if (Math.Abs(i1 - i2) <= accuracy) return true;
        return false;
    }

    /// <summary>
    /// 判断两个 float 值是否相等
    /// </summary>
    /// <param name="i1"></param>
    /// <param name="i2"></param>
    /// <param name="accuracy">精度</param>
    /// <returns></returns>
    public static bool Equal(this float f1, float f2, float accuracy = 0.0005f) {
        if (Math.Abs(f1 - f2) <= accuracy) return true;
        return false;
    }

    /// <summary>
    /// 判断两个 Color 值是否相等
    /// </summary>
    /// <param name="i1"></param>
    /// <param name="i2"></param>
    /// <param name="accuracy">精度</param>
    /// <returns></returns>
    public static bool Equal(this Color c1, Color c2, float accuracy = 0.0005f) {
        // Each channel, alpha included, must be within accuracy on its own.
        if (Math.Abs(c1.r - c2.r) <= accuracy && Math.Abs(c1.g - c2.g) <= accuracy
            && Math.Abs(c1.b - c2.b) <= accuracy && Math.Abs(c1.a - c2.a) <= accuracy)
            return true;
        return false;
    }

    /// <summary>
    /// 判断两个 Vector2 值是否相等
    /// </summary>
    /// <param name="i1"></param>
    /// <param name="i2"></param>
    /// <param name="accuracy">精度</param>
    /// <returns></returns>
    public static bool Equal(this Vector2 v1, Vector2 v2, float accuracy = 0.0005f) {
        // Checked per axis, not by distance.
        if (Math.Abs(v1.x - v2.x) <= accuracy && Math.Abs(v1.y - v2.y) <= accuracy) return true;
        return false;
    }

    /// <summary>
    /// 判断两个 Vector3 值是否相等
    /// </summary>
    /// <param name="i1"></param>
    /// <param name="i2"></param>
    /// <param name="accuracy">精度</param>
    /// <returns></returns>
    public static bool Equal(this Vector3 v1, Vector3 v2, float accuracy = 0.0005f) {
        // Each axis may differ by up to accuracy and still count as equal.
        if (Math.Abs(v1.x - v2.x) <= accuracy && Math.Abs(v1.y - v2.y) <= accuracy && Math.Abs(v1.z - v2.z) <= accuracy)
            return true;
        return false;
    }
}
