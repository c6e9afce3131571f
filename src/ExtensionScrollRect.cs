/*
 * Scrolls a ScrollRect so that a chosen child of its content lines up with one edge or the centre
 * of the viewport. Locate finds the child by sibling index and measures one edge of it against the
 * matching edge of the scroll rect, inset by the content's LayoutGroup padding. It then moves the
 * content by the difference through MoveOffset2D, using the given duration and curve. The
 * Transform overload looks up the child's sibling index and passes it to the index version.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionScrollRect {
    /// <summary>
    /// ScrollRect 位置定位 仅基于等大容器 
    /// </summary>
    /// <param name="scrollRect"></param>
    /// <param name="index"></param>
    /// <param name="duration">动画</param>
    /// <param name="curve"></param>
    /// <param name="locatePos"></param>
    /// <returns></returns>
    public static MoveRoot Locate(this ScrollRect scrollRect, int index, float duration, Curve curve, LocatePos locatePos) {
        // 获取 layoutGroup 内边距
        var layoutGroup = scrollRect.content.GetComponent<LayoutGroup>();
        // scrollRect
        var scrollTra = scrollRect.GetComponent<RectTransform>();
        // The rects are in local units, and each edge point is built by adding a rect edge to the
        // object's world position.
        var frameRect = scrollTra.rect;
        // item
        var itemTra = scrollRect.content.GetChild(index).GetComponent<RectTransform>();
        // GetChild throws for an index outside the content's children.
        var itemRect = itemTra.rect;

        // Up aligns the item's top with the frame's top minus padding.top. For example, a frame
        // top of 390 and an item top of -450 give an offset of 840, which moves the content up by
        // 840.
        if (locatePos == LocatePos.Up) {// 上
            // 内容
            var point = itemTra.position + new Vector3(0, itemRect.yMax);
            // 容器
            var frame = scrollTra.position + new Vector3(0, frameRect.yMax - layoutGroup.padding.top);
            // 偏移
            var offset = frame - point;
            // Only the scroll axis moves: the vertical modes zero x and the horizontal modes zero
            // y.
            offset.x = 0;
            return scrollRect.content.MoveOffset2D(offset, duration, false, curve);
        } else if (locatePos == LocatePos.Down) {// 下
            // 内容
            var point = itemTra.position + new Vector3(0, itemRect.yMin);
            // 容器
            var frame = scrollTra.position + new Vector3(0, frameRect.yMin + layoutGroup.padding.bottom);
            // 偏移
            var offset = frame - point;
            offset.x = 0;
            return scrollRect.content.MoveOffset2D(offset, duration, false, curve);
        } else if (locatePos == LocatePos.Middle) {// 中
            // 内容
            var point = itemTra.position + new Vector3(itemRect.center.x, itemRect.center.y);
            // 容器
            var frame = scrollTra.position + new Vector3(frameRect.center.x, frameRect.center.y);
            // 偏移
            var offset = frame - point;
            // Middle and Center compute the same centre-to-centre offset, but Middle keeps only
            // the vertical part.
            offset.x = 0;
            return scrollRect.content.MoveOffset2D(offset, duration, false, curve);
        } else if (locatePos == LocatePos.Left) {// 左
            // 内容
            var point = itemTra.position + new Vector3(itemRect.xMin, 0);
            // 容器
            var frame = scrollTra.position + new Vector3(frameRect.xMin + layoutGroup.padding.left, 0);
            // 偏移
            var offset = frame - point;
            // Left insets the frame edge by padding.left, and Right insets it by padding.right.
            offset.y = 0;
            return scrollRect.content.MoveOffset2D(offset, duration, false, curve);
        } else if (locatePos == LocatePos.Right) {// 右
            // 内容
            var point = itemTra.position + new Vector3(itemRect.xMax, 0);
            // 容器
            var frame = scrollTra.position + new Vector3(frameRect.xMax - layoutGroup.padding.right, 0);
            // 偏移
            var offset = frame - point;
            offset.y = 0;
            return scrollRect.content.MoveOffset2D(offset, duration, false, curve);
        } else if (locatePos == LocatePos.Center) {// 心
            // 内容
            var point = itemTra.position + new Vector3(itemRect.center.x, itemRect.center.y);
            // 容器
            var frame = scrollTra.position + new Vector3(frameRect.center.x, frameRect.center.y);
            // 偏移
            var offset = frame - point;
            // Center keeps only the horizontal part of the centre offset.
            offset.y = 0;
            return scrollRect.content.MoveOffset2D(offset, duration, false, curve);
        }
        // Any other LocatePos value throws.
        throw new System.Exception();
    }

    /// <summary>
    /// ScrollRect 定位
    /// </summary>
    /// <param name="srollRect"></param>
    /// <param name="item"></param>
    /// <param name="duration"></param>
    /// <param name="curve"></param>
    /// <param name="locatePos"></param>
    /// <returns></returns>
    public static MoveRoot Locate(this ScrollRect scrollRect, Transform item, float duration, Curve curve, LocatePos locatePos) { return scrollRect.Locate(item.GetSiblingIndex(), duration, curve, locatePos); }
}
