using System; using System.Collections.Generic;

using UnityEngine;
public static class ExtensionTransform {
    #region SetWorldXY
    /// <summary>
    /// 设置 X
    /// </summary>
    /// <param name="tra"></param>
    /// <param name="x"></param>
    public static void SetX(this Transform tra, float x) { tra.position = new Vector3(x, tra.position.y, tra.position.z); }

    /// <summary>
    /// 设置 Y
    /// </summary>
    /// <param name="tra"></param>
    /// <param name="y"></param>
    public static void SetY(this Transform tra, float y) { tra.position = new Vector3(tra.position.x, y, tra.position.z); }

    /// <summary>
    /// 设置 Z
    /// </summary>
    /// <param name="tra"></param>
    /// <param name="z"></param>
    public static void SetZ(this Transform tra, float z) { tra.position = new Vector3(tra.position.x, tra.position.y, z); }
    #endregion

    #region SetLocalXY
    /// <summary>
    /// 设置 Local X
    /// </summary>
    /// <param name="tra"></param>
    /// <param name="x"></param>
    public static void SetLX(this Transform tra, float x) { tra.localPosition = new Vector3(x, tra.localPosition.y, tra.localPosition.z); }

    /// <summary>
    /// 设置 Local Y
    /// </summary>
    /// <param name="tra"></param>
    /// <param name="y"></param>
    public static void SetLY(this Transform tra, float y) { tra.localPosition = new Vector3(tra.localPosition.x, y, tra.localPosition.z); }

    /// <summary>
    /// 设置 Local Z
    /// </summary>
    /// <param name="tra"></param>
    /// <param name="z"></param>
    public static void SetLZ(this Transform tra, float z) { tra.localPosition = new Vector3(tra.localPosition.x, tra.localPosition.y, z); }
    #endregion

    #region SetEulerXY
    /// <summary>
    /// 设置 Euler X
    /// </summary>
    /// <param name="tra"></param>
    /// <param name="x"></param>
    public static void SetEX(this Transform tra, float x) { tra.eulerAngles = new Vector3(x, tra.eulerAngles.y, tra.eulerAngles.z); }

    /// <summary>
    /// 设置 Euler Y
    /// </summary>
    /// <param name="tra"></param>
    /// <param name="y"></param>
    public static void SetEY(this Transform tra, float y) { tra.eulerAngles = new Vector3(tra.eulerAngles.x, y, tra.eulerAngles.z); }

    /// <summary>
    /// 设置 Euler Z
    /// </summary>
    /// <param name="tra"></param>
    /// <param name="z"></param>
    public static void SetEZ(this Transform tra, float z) { tra.eulerAngles = new Vector3(tra.eulerAngles.x, tra.eulerAngles.y, z); }
    #endregion

    /// <summary>
    /// 获取累积 Scale
    /// </summary>
    /// <param name="tra"></param>
    /// <returns></returns>
    public static Vector3 GetScale(this Transform tra) {
        var scale = tra.localScale;
        while (tra.parent != null) {
            var x = scale.x * tra.parent.localScale.x;
            var y = scale.y * tra.parent.localScale.y;
            var z = scale.z * tra.parent.localScale.z;
            scale = new Vector3(x, y, z);
            tra = tra.parent;
        }
        return scale;
    }

    /// <summary>
    /// 组件添加
    /// </summary>
    /// <param name="tra"></param>
    /// <param name="type"></param>
    public static Component AddComponent(this Transform tra, Type type) { return tra.gameObject.AddComponent(type); }

    /// <summary>
    /// 全子物体注册 Transform 字典
    /// </summary>
    /// <param name="tra"></param>
    /// <returns></returns>
    public static Dictionary<string, Transform> Compile(this Transform tra) {
        Dictionary<string, Transform> dic = new Dictionary<string, Transform>();
        Transform[] Trans = tra.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < Trans.Length; i++) {
            if (dic.ContainsKey(Trans[i].name)) throw new Exception(Trans[i].name);
            dic.Add(Trans[i].name, Trans[i]);
        }
        return dic;
    }

    /// <summary>
    /// 全子物体注册 Transform 字典
    /// </summary>
    /// <param name="tra"></param>
    /// <param name="dic"></param>
    /// <returns></returns>
    public static Dictionary<string, Transform> Compile(this Transform tra, Dictionary<string, Transform> dic) {
        Transform[] Trans = tra.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < Trans.Length; i++) {
            if (dic.ContainsKey(Trans[i].name)) throw new Exception(Trans[i].name);
            dic.Add(Trans[i].name, Trans[i]);
        }
        return dic;
    }
}
