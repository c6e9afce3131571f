using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// -1e9f marks an axis as not given: in ratio mode it becomes factor 1, otherwise the current size.
/// </summary>
public static class ExtensionResize {
    #region Image
    /// <summary>
    /// Image 改变大小
    /// </summary>
    /// <param name="image"></param>
    /// <param name="ratio">比例改变模式</param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public static void Resize(this Image image, bool ratio = true, float x = -1e9f, float y = -1e9f) {
        // 基本映射
        SizeMap(ratio, image.sprite.rect.size, ref x, ref y);
        // Resize
        Vector2 vector = Vector2.zero;
        // 比例 与 非比例 创建 Vector2
        if (ratio) {
            // Ratio mode scales the sprite's pixel size: a 100x40 sprite with x=2, y=0.5 gives
            // 200x20.
            vector = image.sprite.rect.size;
            vector.x *= x;
            vector.y *= y;
        } else {
            // An omitted axis has already been replaced by the sprite size in SizeMap.
            vector = new Vector2(x, y);
        }
        // sizeDelta equals the rect size only when the anchors meet; with stretched anchors it is
        // added to the anchor span.
        image.rectTransform.sizeDelta = vector;
    }

    /// <summary>
    /// Image 改变大小
    /// </summary>
    /// <param name="image"></param>
    /// <param name="ratio">比例改变模式</param>
    /// <param name="size"></param>
    public static void Resize(this Image image, bool ratio, Vector2 size) {
        Vector2 vector = Vector2.zero;
        // 比例 与 非比例 创建 Vector2
        if (ratio) {
            // This overload has no omitted-axis marker; both components are used as given.
            vector = image.sprite.rect.size;
            vector.x *= size.x;
            vector.y *= size.y;
        } else {
            // 非比例 参数直达
            vector = size;
        }
        image.rectTransform.sizeDelta = vector;
    }
    #endregion

    #region RectTransform
    /// <summary>
    /// RectTransform 改变大小
    /// </summary>
    /// <param name="rectTransform"></param>
    /// <param name="ratio"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public static void Resize(this RectTransform rectTransform, bool ratio, float x = -1e9f, float y = -1e9f) {
        // 基本映射
        SizeMap(ratio, rectTransform.rect.size, ref x, ref y);
        // Resize
        Vector2 vector = Vector2.zero;
        // 比例 与 非比例 创建 Vector2
        if (ratio) {
            // Ratio is taken from the current rect, so repeated calls compound: factor 2 twice
            // gives four times the start size.
            vector = rectTransform.rect.size;
            vector.x *= x;
            vector.y *= y;
        } else {
            // An omitted axis keeps its current rect.size value.
            vector = new Vector2(x, y);
        }
        rectTransform.sizeDelta = vector;
    }

    /// <summary>
    /// RectTransform 改变大小
    /// </summary>
    /// <param name="rectTransform"></param>
    /// <param name="ratio">比例改变模式</param>
    /// <param name="size"></param>
    public static void Resize(this RectTransform rectTransform, bool ratio, Vector2 size) {
        Vector2 vector = Vector2.zero;
        // 比例 与 非比例 创建 Vector2
        if (ratio) {
            vector = rectTransform.rect.size;
            vector.x *= size.x;
            vector.y *= size.y;
        } else {
            vector = size;
        }
        rectTransform.sizeDelta = vector;
    }
    #endregion

    #region Text
    /// <summary>
    /// Text 改变大小
    /// </summary>
    /// <param name="text"></param>
    /// <param name="preferredWidth"></param>
    /// <param name="preferredHeight"></param>
    public static void Resize(this Text text, bool preferredWidth = true, bool preferredHeight = false) {
        // Axes not asked for carry the -1e9f marker, so the absolute resize leaves them at their
        // current size.
        Vector2 size = new Vector2();
        // 初始化
        if (preferredWidth)
            size.x = text.preferredWidth;
        else
            size.x = -1e9f;
        if (preferredHeight)
            size.y = text.preferredHeight;
        else
            size.y = -1e9f;
        // text rectTransform
        text.rectTransform.Resize(false, size.x, size.y);
    }
    #endregion

    /// <summary>
    /// 基本映射
    /// </summary>
    /// <param name="ratio"></param>
    /// <param name="size"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    private static void SizeMap(bool ratio, Vector2 size, ref float x, ref float y) {
        // A caller cannot request -1e9f itself; that value always reads as omitted.
        if (ratio) {
            if (x.Equal(-1e9f)) x = 1;
            if (y.Equal(-1e9f)) y = 1;
        } else {
            // Absolute default is the current size, so that axis stays unchanged.
            if (x.Equal(-1e9f)) x = size.x;
            if (y.Equal(-1e9f)) y = size.y;
        }
    }
}
