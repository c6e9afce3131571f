/*
 * Adds components with special handling for Regist scripts, returns objects to the ManaReso pool
 * and reparents transforms.
 */
using UnityEngine;

public static class Extension {
    /// <summary>
    /// 添加脚本: 注册类 立即注册 并加入初始化列表
    /// </summary>
    public static T AddScript<T>(this GameObject go) where T : Component {
        var t = go.AddComponent<T>();
        var regist = t as Regist;
        // A Regist is disabled first, so Unity does not call its per-frame methods. It is then
        // registered at once and queued in Initializer.RegistList. Other components come back as
        // added.
        if (regist != null) {
            regist.enabled = false;
            regist.RegistImmed();
            Initializer.RegistList.Add(regist);
        }
        return t;
    }

    /// <summary>
    /// 添加脚本
    /// </summary>
    public static T AddScript<T>(this Component comp) where T : Component { return comp.gameObject.AddScript<T>(); }

    /// <summary>
    /// 储存到对象池
    /// </summary>
    public static void Save(this GameObject go) { ManaReso.Save(go); }

    /// <summary>
    /// Transform.SetParent with one argument keeps the world position.
    /// </summary>
    public static void SetParent(this GameObject go, Transform par) { go.transform.SetParent(par); }

    public static void SetParent(this Component comp, Transform par) { comp.transform.SetParent(par); }
}
