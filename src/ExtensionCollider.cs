using UnityEngine;

public static class ExtensionCollider {
    /// <summary>
    /// 设置碰撞组件
    /// </summary>
    /// <param name="comp"></param>
    public static void SetCollider(this Component comp, bool active = true) {
        // 获取碰撞
        var col = comp.GetComponent<BoxCollider2D>();
        // Does nothing when no BoxCollider2D is attached.
        if (col) col.enabled = active;
    }

    /// <summary>
    /// 设置碰撞组件
    /// </summary>
    /// <param name="game"></param>
    /// <param name="active"></param>
    public static void SetCollider(this GameObject gameObject, bool active) {
        var col = gameObject.GetComponent<BoxCollider2D>();
        // No null check here, unlike the Component overload: a BoxCollider2D must be attached.
        col.enabled = active;
    }
}
