/*
 * Dictionary helpers. Random copies the values into a list and picks one, and UniqueAdd adds only
 * for a new key and reports whether it did.
 */
using System.Collections.Generic; using System.Linq;

public static class ExtensionDictionary {
    public static T2 Random<T1, T2>(this Dictionary<T1, T2> dic) { return dic.Values.ToList().Random(); }

    public static bool UniqueAdd<T1, T2>(this Dictionary<T1, T2> dic, T1 t1, T2 t2) {
        if (dic.ContainsKey(t1)) return false;
        dic.Add(t1, t2);
        return true;
    }
}
