/*
 * Sets the alpha of sprites, UI graphics or a named material colour while keeping r, g and b, and
 * negates colours.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionAlpha {
    /// <summary>
    /// 设置 SpriteRenderer 透明度
    /// </summary>
    public static void SetAlpha(this SpriteRenderer sr, float alpha) {
        // Color is a struct, so the copy is changed and written back. Assigning sr.color.a
        // directly would not compile.
        var color = sr.color;
        color.a = alpha;
        sr.color = color;
    }

    /// <summary>
    /// 设置 Graphic 透明度
    /// </summary>
    public static void SetAlpha(this Graphic graphic, float alpha) {
        var color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    /// <summary>
    /// 设置材质颜色属性的透明度
    /// </summary>
    public static void SetAlpha(this Material material, string property, float alpha) {
        // Reads the named colour property, changes only its alpha and writes it back under the
        // same name.
        var color = material.GetColor(property);
        color.a = alpha;
        material.SetColor(property, color);
    }

    /// <summary>
    /// 反色 (各分量取负)
    /// </summary>
    public static Color Negative(this Color color) { return new Color(-color.r, -color.g, -color.b, -color.a); }
}
