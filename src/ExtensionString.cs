using System;

/// <summary>
/// Overloads take an inclusive end index and differ from the built-in ones by their extra
/// parameters.
/// </summary>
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
        // Both indices are inclusive, so the count is end - start + 1: start 1, end 3 removes
        // three characters.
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
        // Inclusive range: replacing 2..4 of "abcdefg" with "X" gives "abXfg".
        if (startIndex > endIndex) throw new Exception();
        str = str.Remove(startIndex, endIndex - startIndex + 1);
        // After the removal, startIndex is where the old range began.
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
        // A reversed range gives an empty string here, whereas Remove and Replace throw.
        if (startIndex > endIndex) return String.Empty;
        // Single-character case; Substring below would give the same result.
        if (startIndex == endIndex) return str[startIndex].ToString();
        // Inclusive: Between("hello", 1, 3) gives "ell".
        return str.Substring(startIndex, endIndex - startIndex + 1);
    }

    /// <summary>
    /// 字符串转 int (空则默认值)
    /// </summary>
    public static int IntParse(this string str, int defaultValue = 0) { return Auxiliary.IntParse(str, defaultValue); }

    /// <summary>
    /// 字符串转 float (空则默认值)
    /// </summary>
    public static float FloatParse(this string str, float defaultValue = 0) { return Auxiliary.FloatParse(str, defaultValue); }

    /// <summary>
    /// 字符串转 bool (空则默认值)
    /// </summary>
    public static bool BoolParse(this string str, bool defaultValue = false) { return Auxiliary.BoolParse(str, defaultValue); }
}
