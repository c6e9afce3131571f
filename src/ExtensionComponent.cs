/*
 * Component shortcuts that act through the owning GameObject: they toggle its active state, read
 * its Image sprite and add components.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionComponent {
    /// <summary>
    /// 自身游戏物体的ActiveSelf状态
    /// </summary>
    /// <param name="compnent"></param>
    /// <returns></returns>
    public static void SetActive(this Component comp, bool active) { comp.gameObject.SetActive(active); }

    /// <summary>
    /// 获取Image组件的图片
    /// </summary>
    /// <param name="comp"></param>
    /// <returns></returns>
    public static Sprite GetSprite(this Component comp) { return comp.GetComponent<Image>().sprite; }

    /// <summary>
    /// Goes through transform.gameObject, which is the same object as comp.gameObject.
    /// </summary>
    public static T AddComponent<T>(this Component comp) where T : Component { return comp.transform.gameObject.AddComponent<T>(); }
}
