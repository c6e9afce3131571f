/*
 * List helpers for reading from the end, cyclic neighbours, random picks, null-or-empty checks and
 * duplicate-free adds. Last and LastRemoveAt count index backwards from the final element.
 */
using System.Collections.Generic; using System.Linq;

using UnityEngine;
public static class ExtensionList {
    public static T Last<T>(this List<T> list, int index = 0, bool remove = false) {
        // Index 0 is the last element, so in a list of 5, index 1 reads position 3.
        var temp = list[list.Count - 1 - index];
        if (remove) list.RemoveAt(list.Count - 1 - index);
        return temp;
    }

    /// <summary>
    /// Wraps around, so in a list of 5, index 0 gives position 4; adding Count keeps the sum
    /// non-negative before the modulo.
    /// </summary>
    public static T Prev<T>(this List<T> list, int index) { return list[(index + list.Count - 1) % list.Count]; }

    /// <summary>
    /// Wraps forward, so in a list of 5, index 4 gives position 0.
    /// </summary>
    public static T Next<T>(this List<T> list, int index) { return list[(index + 1) % list.Count]; }

    /// <summary>
    /// 随机获取元素
    /// </summary>
    /// <param name="list"></param>
    /// <param name="remove"></param>
    /// <returns></returns>
    public static T Random<T>(this List<T> list, bool remove = false) {
        if (list.Count == 0) Debug.Log("Count is 0");
        // 索引
        var index = UnityEngine.Random.Range(0, list.Count);

        // With remove, the chosen element is taken out before it is returned; otherwise the list
        // is left unchanged.
        if (remove) {
            // 对象
            var content = list[index];
            // 删除
            list.RemoveAt(index);
            // 返回
            return content;
        }

        return list[index];
    }

    public static bool Valid<T>(this List<T> list) {
        if (list == null || list.Count == 0) return false;
        return true;
    }

    /// <summary>
    /// 加入唯一个性对象
    /// </summary>
    /// <param name="list"></param>
    /// <param name="obj"></param>
    public static bool UniqueAdd<T>(this List<T> list, T obj) {
        if (!list.Contains(obj)) {
            list.Add(obj);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 从列表尾筛查、移除
    /// </summary>
    /// <param name="list"></param>
    /// <param name="index"></param>
    public static void LastRemoveAt<T>(this List<T> list, int index) { list.RemoveAt(list.Count - 1 - index); }
}
