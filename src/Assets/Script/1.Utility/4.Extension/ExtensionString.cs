using System;

public static class ExtensionString {
    /// <summary>
    /// 字符串转枚举
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="str"></param>
    /// <returns></returns>
    public static T ToEnum<T>(this string str) { return (T)Enum.Parse(typeof(T), str); }

    /// <summary>
    /// 从索引区间移除字符串
    /// </summary>
    /// <param name="str"></param>
    /// <param name="startIndex"></param>
    /// <param name="endIndex"></param>
    /// <param name="empty"></param>
    /// <returns></returns>
    public static string Remove(this string str, int startIndex, int endIndex, bool empty) {
        if (startIndex > endIndex) throw new Exception();
        return str.Remove(startIndex, endIndex - startIndex + 1);
    }

    /// <summary>
    /// 替换字符索引区间内的字符串
    /// </summary>
    /// <param name="str"></param>
    /// <param name="startIndex"></param>
    /// <param name="endIndex"></param>
    /// <param name="newStr"></param>
    /// <returns></returns>
    public static string Replace(this string str, int startIndex, int endIndex, string newStr) {
        if (startIndex > endIndex) throw new Exception();
        str = str.Remove(startIndex, endIndex - startIndex + 1);
        str = str.Insert(startIndex, newStr);
        return str;
    }

    /// <summary>
    /// 提取字符索引区间内的字符串
    /// </summary>
    /// <param name="str"></param>
    /// <param name="startIndex"></param>
    /// <param name="endIndex"></param>
    /// <returns></returns>
    public static string Between(this string str, int startIndex, int endIndex) {
        if (startIndex > endIndex) return String.Empty;
        if (startIndex == endIndex) return str[startIndex].ToString();
        return str.Substring(startIndex, endIndex - startIndex + 1);
    }
}
