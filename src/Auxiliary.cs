/*
 * Gathers game-wide helpers on one MonoBehaviour, which Awake publishes as Instance. Each frame it
 * turns Escape into a paused quit prompt and tracks a press-then-release of any key in two static
 * flags. Static methods cover MD5 hashing of serialized objects and DES encryption of strings and
 * XML, all through one lazily built provider. They also cover a small arithmetic formula
 * evaluator, language-dependent number shortening, and string-to-value parsing. Delays by frames
 * or seconds run as coroutines on this component.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Security.Cryptography.Xml;
using Transform = UnityEngine.Transform;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using System.Xml.Serialization;

public class Auxiliary : Regist {
    public string String;
    public Font Font;
    public GameObject Go;
    public List<GameObject> GoList;
    public List<SpriteRenderer> SrList;
    /// <summary>
    /// Set when a key was pressed and every key has since been released. Update clears it on the
    /// next frame in which no key is held, so readers see it for about one frame.
    /// </summary>
    static public bool AnyKeyUp = false;
    /// <summary>
    /// True from the frame any key goes down until the frame all keys are up; Update then hands
    /// over to AnyKeyUp.
    /// </summary>
    static public bool AnyKeyDown = false;

    static public Auxiliary Instance;
    static MD5 _MD5;
    /// <summary>
    /// Created on first read and reused by GetMD5; assigning a new value replaces the hasher for
    /// all later calls.
    /// </summary>
    static public MD5 MD5 {
        get {
            if (_MD5 == null) {
                _MD5 = new MD5CryptoServiceProvider();
            }
            return _MD5;
        }
        set {
            _MD5 = value;
        }
    }

    static DESCryptoServiceProvider _Des;
    /// <summary>
    /// Built on first read with a fixed key and IV and shared by Encrypt, Decrypt, EncryptXml and
    /// DecryptXml, so data encrypted by one can be decrypted by another; replacing it through the
    /// setter changes the key for every later call.
    /// </summary>
    static public DESCryptoServiceProvider Des {
        get {
            if (_Des == null) {
                _Des = new DESCryptoServiceProvider();
                _Des.IV = Encoding.UTF8.GetBytes("19283740");
                _Des.Key = Encoding.UTF8.GetBytes("93287123");
            }
            return _Des;
        }
        set {
            _Des = value;
        }
    }

    /// <summary>
    /// Enables this component when the base registration returns false, and passes the result
    /// through unchanged.
    /// </summary>
    public override bool RegistImmed() {
        if(base.RegistImmed()) {
            return true;
        } else {
            this.enabled = true;
            return false;
        }
    }

    void Awake() {
        // A later Awake on another copy overwrites this, so static callers reach the most recent
        // one.
        Instance = this;
    }

    void Update() {

        // Escape pauses the mini game and opens a bubble; Application.Quit and a callback that
        // lifts the pause are handed to Bubble.Show.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            ManaMiniGame.Pause = true;
            Bubble.Show(
                Language.GetStr("Common", "QuitGame"),
                null,
                null,
                Application.Quit,
                () => {
                    ManaMiniGame.Pause = false;
                },
                true
            );
        }

        // This clear runs before the set below, so an AnyKeyUp raised in one frame survives until
        // the next Update that finds no key held.
        if (AnyKeyUp && !Input.anyKey) {
            AnyKeyUp = false;
        }

        if (Input.anyKeyDown) {
            AnyKeyDown = true;
        }

        // Example: a key pressed in frame 5 sets AnyKeyDown; when all keys are up in frame 9 this
        // branch swaps the flags, and in frame 10 the first check clears AnyKeyUp.
        if (AnyKeyDown && !Input.anyKey) {
            AnyKeyUp = true;
            AnyKeyDown = false;
        }
    }

    /// <summary>
    /// Hashes the BinaryFormatter bytes of obj, so obj must be serializable, and equal hashes mean
    /// equal serialized forms rather than the same reference.
    /// </summary>
    static public byte[] GetMD5(object obj) {
        var stream = new MemoryStream();
        var formatter = new BinaryFormatter();
        formatter.Serialize(stream, obj);
        var bytes = stream.ToArray();
        stream.Dispose();
        return Auxiliary.MD5.ComputeHash(bytes);
    }

    static public void EncryptXml(XmlDocument doc) {
        EncryptedXml encrypt = new EncryptedXml();

        XmlElement element = doc.DocumentElement;

        // Passing false encrypts the whole root element, tags included, so the EncryptedData built
        // below takes the root's place.
        byte[] bytes = encrypt.EncryptData(element, Des, false);

        EncryptedData data = new EncryptedData();
        data.Type = EncryptedXml.XmlEncElementUrl;
        data.EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncDESUrl);
        data.CipherData.CipherValue = bytes;

        EncryptedXml.ReplaceElement(element, data, false);
    }

    /// <summary>
    /// Reverses EncryptXml: it decrypts the first EncryptedData element with the shared Des and
    /// splices the recovered XML back in its place. A document without such an element fails at
    /// LoadXml.
    /// </summary>
    static public void DecryptXml(XmlDocument doc) {
        EncryptedXml encrypt = new EncryptedXml();

        XmlElement element = (XmlElement)doc.GetElementsByTagName("EncryptedData")[0];

        EncryptedData data = new EncryptedData();
        data.LoadXml(element);

        var bytes = encrypt.DecryptData(data, Des);

        encrypt.ReplaceData(element, bytes);
    }

    /// <summary>
    /// Returns raw cipher bytes; ToString(byte[]) turns them into the space-separated text that
    /// Decrypt expects.
    /// </summary>
    static public byte[] Encrypt(string str) {
        byte[] bytes = Encoding.UTF8.GetBytes(str);

        return Des.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// Parses "12 200 7" into {12, 200, 7}. Each part must be a decimal from 0 to 255, and an empty
    /// string or a double space gives an empty part that byte.Parse rejects.
    /// </summary>
    static public byte[] ToBytes(string str) {
        var arr = str.Split(new char[] { ' ' });

        byte[] bytes = new byte[arr.Length];
        for (int i = 0; i < bytes.Length; i++) {
            bytes[i] = byte.Parse(arr[i]);
        }

        return bytes;
    }

    /// <summary>
    /// Takes the text form from ToString, not the raw bytes from Encrypt, so
    /// Decrypt(ToString(Encrypt(s))) returns s.
    /// </summary>
    static public string Decrypt(string str) {
        byte[] bytes = ToBytes(str);

        var decrypted = Des.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length);

        return Encoding.UTF8.GetString(decrypted);
    }

    /// <summary>
    /// Writes each byte in decimal with single spaces between and none trailing, so {12, 200, 7}
    /// gives "12 200 7"; an empty array gives an empty string.
    /// </summary>
    static public string ToString(byte[] bytes) {
        StringBuilder build = new StringBuilder();
        for (int i = 0; i < bytes.Length; i++) {
            if (i == bytes.Length - 1) {
                build.Append(bytes[i]);
            } else {
                build.Append(bytes[i] + " ");
            }
        }

        return build.ToString();
    }

    /// <summary>
    /// Indexes tra and every descendant by GameObject name, inactive ones included. Names must be
    /// unique across the hierarchy and against entries already in dic. A clash throws with the name
    /// as the message, leaving earlier entries added.
    /// </summary>
    static public void CompileDic(Transform tra, Dictionary<string, Transform> dic) {
        var arr = tra.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < arr.Length; i++) {
            if (dic.ContainsKey(arr[i].name)) {
                throw new Exception(arr[i].name);
            }

            dic.Add(arr[i].name, arr[i]);
        }
    }

    /// <summary>
    /// Only Unit.Second is handled. English uses the singular for 0 or 1 and the plural otherwise,
    /// both Chinese variants share one character, and any other language or unit throws.
    /// </summary>
    static public string GetUnit(int value, Unit unit) {
        if (unit == Unit.Second) {
            if (ManaLan.CurrentLan == Lan.English) {
                if (value == 0 || value == 1) {
                    return " Second";
                } else {
                    return " Seconds";
                }
            } else if (ManaLan.CurrentLan == Lan.ChineseSimplified) {
                return "秒";
            }
            if (ManaLan.CurrentLan == Lan.ChineseTraditional) {
                return "秒";
            } else {
                throw new Exception();
            }
        } else {
            throw new Exception();
        }
    }

    static public string GetStreamPath() {
        if (Application.isEditor) {
            return "file://" + Application.streamingAssetsPath;
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            return "file://" + Application.streamingAssetsPath;
        } else if (Application.isMobilePlatform) {
            return Application.streamingAssetsPath;
        } else {
            throw new Exception();
        }
    }

    /// <summary>
    /// Runs on this component's coroutines, so the call is lost if its GameObject is deactivated or
    /// destroyed first.
    /// </summary>
    public void DelayCall(UnityAction function, int frame) {
        StartCoroutine(IDelayCall(function, frame));
    }

    public void DelayCall(UnityAction function, float time) {
        StartCoroutine(IDelayCall(function, time));
    }

    /// <summary>
    /// Yields once per frame before calling; a frame count of 0 or less calls function at once,
    /// inside StartCoroutine.
    /// </summary>
    static public IEnumerator IDelayCall(UnityAction function, int frame) {
        int count = 0;

        while (count < frame) {
            count++;
            yield return null;
        }

        function();
    }

    /// <summary>
    /// WaitForSeconds follows scaled time, so a timeScale of zero holds the call back.
    /// </summary>
    static public IEnumerator IDelayCall(UnityAction function, float time) {
        yield return new WaitForSeconds(time);

        function();
    }

    /// <summary>
    /// Evaluates a flat expression of numbers and + - * / in two passes. The first folds each * or
    /// / into its number, and the second folds + and - from the left; each fold rewrites str and
    /// rescans it. Example: "2+3*4-1" becomes "2+12-1" after the first pass, then "14-1", and
    /// returns "13".
    /// </summary>
    static public string FmlParse1(string str) {
        // oppos indexes the pending operator; fmlpos is where its left operand starts, just after
        // the last + or - seen.
        int oppos = 0;

        int fmlpos = 0;

        // Without a preceding + or -, a * or / takes its left operand from index 0.
        bool notfirst = false;

        // Once set, the scan is looking for the end of the pending operator's right operand.
        bool opexist = false;

        for (int i = 0; i < str.Length; i++) {
            if (opexist) {
                if (str[i] == '+' || str[i] == '-' || str[i] == '*' || str[i] == '/') {
                    // The next operator ends the right operand, so fmlpos through i-1 becomes its
                    // value; setting i to 0 restarts the scan at index 1.
                    str = str.Replace(fmlpos, i - 1, FmlParse2(str[oppos], str.Between(fmlpos, oppos - 1), str.Between(oppos + 1, i - 1)));
                    i = 0;
                    opexist = false;
                } else if (i == str.Length - 1) {
                    // At the last character the right operand runs to the end, so the span
                    // includes i.
                    str = str.Replace(fmlpos, i, FmlParse2(str[oppos], str.Between(fmlpos, oppos - 1), str.Between(oppos + 1, i)));
                    break;
                }
            } else {
                if (str[i] == '+' || str[i] == '-') {
                    notfirst = true;
                    fmlpos = i + 1;
                } else if (str[i] == '*' || str[i] == '/') {
                    oppos = i;
                    opexist = true;

                    if (!notfirst) {
                        fmlpos = 0;
                    }
                }
            }
        }

        // Only + and - remain now, folded strictly left to right: "8-3+1" becomes "5+1" and then
        // "6".
        opexist = false;

        for (int i = 0; i < str.Length; i++) {
            if (opexist) {
                if (str[i] == '+' || str[i] == '-') {
                    // Everything before i is one operation, so it collapses to one number, and i =
                    // -1 resumes the scan at index 0.
                    str = str.Replace(0, i - 1, FmlParse2(str[oppos], str.Between(0, oppos - 1), str.Between(oppos + 1, i - 1)));
                    i = -1;
                    opexist = false;
                } else if (i == str.Length - 1) {
                    // The last operator's right operand reaches the end, so its value is the final
                    // result.
                    return FmlParse2(str[oppos], str.Between(0, oppos - 1), str.Between(oppos + 1, i));
                }
            } else {
                if (str[i] == '+' || str[i] == '-') {
                    oppos = i;
                    opexist = true;
                }
            }
        }

        return str;
    }

    /// <summary>
    /// Parses both operands as double and applies op; any other character throws with that
    /// character as the message.
    /// </summary>
    static public string FmlParse2(char op, string str1, string str2) {
        var db1 = double.Parse(str1);

        var db2 = double.Parse(str2);

        if (op == '+') {
            return (db1 + db2).ToString();
        } else if (op == '-') {
            return (db1 - db2).ToString();
        } else if (op == '*') {
            return (db1 * db2).ToString();
        } else if (op == '/') {
            return (db1 / db2).ToString();
        } else {
            throw new Exception(op.ToString());
        }
    }

    /// <summary>
    /// strings holds search and replacement pairs, applied in order before evaluation. For example,
    /// FmlParse("(a+1)*2", "a", "3") evaluates "(3+1)*2" to 8. A found key at an odd final position
    /// has no partner, and reading it goes past the array.
    /// </summary>
    static public double FmlParse(string str, params string[] strings) {

        for (int i = 0; i < strings.Length; i += 2) {
            if (str.Contains(strings[i])) {
                str = str.Replace(strings[i], strings[i + 1]);
            }
        }

        int start = 0;

        // start holds the latest ( before the current ), so each ) closes the innermost pair. That
        // pair collapses to FmlParse1's result, and the scan restarts until no parentheses remain.
        for (int i = 0; i < str.Length; i++) {
            if (str[i] == '(') {
                start = i;
            } else if (str[i] == ')') {
                str = str.Replace(start, i, FmlParse1(str.Between(start + 1, i - 1)));
                i = -1;
            }
        }

        return double.Parse(FmlParse1(str));
    }

    /// <summary>
    /// Cuts decimals without rounding: (2, "3.14159") gives "3.14", (0, "3.9") gives "3", and a
    /// string without a dot comes back unchanged.
    /// </summary>
    static public string OmitNumberStr(int accuray, string str) {
        int pos = str.IndexOf('.');

        if (pos == -1) {
            return str;
        }

        if (accuray == 0) {
            return str.Substring(0, pos);
        } else {
            return str.Substring(0, Math.Min(pos + accuray + 1, str.Length));
        }
    }

    /// <summary>
    /// Rounds down to a multiple of a unit that grows with the value. In English, 1,234,567 is
    /// below 10^9, so the unit is 10^5, giving 1,200,000; in Chinese, 123,456 is below 10^8, so the
    /// unit is 1,000, giving 123,000. Values at or above the top bracket, and other languages,
    /// throw.
    /// </summary>
    static public long ShrinkNumber(double value, int accuracy = 1) {
        long newValue = (long)value;
        if (ManaLan.CurrentLan == Lan.English) {
            if (newValue < Amount.千) {
                return newValue;
            } else if (newValue < Amount.百万) {
                long unit = (long)Amount.百;
                return newValue / unit * unit;
            } else if (newValue < Amount.十亿) {
                long unit = (long)Amount.十万;
                return newValue / unit * unit;
            } else if (newValue < Amount.万亿) {
                long unit = (long)Amount.亿;
                return newValue / unit * unit;
            } else if (newValue < Amount.千万亿) {
                long unit = (long)Amount.千亿;
                return newValue / unit * unit;
            }
        } else if (ManaLan.CurrentLan == Lan.ChineseSimplified ||
            ManaLan.CurrentLan == Lan.ChineseTraditional) {
            if (newValue < Amount.万) {
                return newValue;
            } else if (newValue < Amount.亿) {
                long unit = (long)Amount.千;
                return newValue / unit * unit;
            } else if (newValue < Amount.万亿) {
                long unit = (long)Amount.千万;
                return newValue / unit * unit;
            } else if (newValue < Amount.万万亿) {
                long unit = (long)Amount.千亿;
                return newValue / unit * unit;
            }
        }

        throw new Exception();
    }

    static public string ShrinkNumberStr(double value, int accuracy = 1) {
        // The cast drops any fraction, so 999.9 prints as 999.
        long newValue = (long)value;
        if (ManaLan.CurrentLan == Lan.English) {
            if (newValue < Amount.千) {
                return newValue.ToString();
            } else if (newValue < Amount.百万) {
                // A long divided by a double gives a double, so the decimals survive for
                // OmitNumberStr to cut. Example: 1,999 gives 1.999 and then "1.9K", and 1,234,567
                // gives "1.2M" below.
                var str = (newValue / Amount.千).ToString();
                return OmitNumberStr(accuracy, str) + "K";
            } else if (newValue < Amount.十亿) {
                var str = (newValue / Amount.百万).ToString();
                return OmitNumberStr(accuracy, str) + "M";
            } else if (newValue < Amount.万亿) {
                var str = (newValue / Amount.十亿).ToString();
                return OmitNumberStr(accuracy, str) + "B";
            } else if (newValue < Amount.千万亿) {
                var str = (newValue / Amount.万亿).ToString();
                return OmitNumberStr(accuracy, str) + "T";
            }
        } else if (ManaLan.CurrentLan == Lan.ChineseSimplified) {
            if (newValue < Amount.万) {
                return newValue.ToString();
            } else if (newValue < Amount.亿) {
                var str = (newValue / Amount.万).ToString();
                return OmitNumberStr(accuracy, str) + "万";
            } else if (newValue < Amount.万亿) {
                var str = (newValue / Amount.亿).ToString();
                return OmitNumberStr(accuracy, str) + "亿";
            } else if (newValue < Amount.万万亿) {
                var str = (newValue / Amount.万亿).ToString();
                return OmitNumberStr(accuracy, str) + "万亿";
            }
        } else if (ManaLan.CurrentLan == Lan.ChineseTraditional) {
            if (newValue < Amount.万) {
                return newValue.ToString();
            } else if (newValue < Amount.亿) {
                var str = (newValue / Amount.万).ToString();
                return OmitNumberStr(accuracy, str) + "萬";
            } else if (newValue < Amount.万亿) {
                var str = (newValue / Amount.亿).ToString();
                return OmitNumberStr(accuracy, str) + "億";
            } else if (newValue < Amount.万万亿) {
                var str = (newValue / Amount.万亿).ToString();
                return OmitNumberStr(accuracy, str) + "萬億";
            }
        }

        // Reached for values past the current language's largest bracket or for an unhandled
        // language.
        throw new Exception();
    }

    /// <summary>
    /// Null or empty gives defaultValue; any other text must parse, or int.Parse throws. The other
    /// scalar helpers below follow the same rule.
    /// </summary>
    static public int IntParse(string str, int defaultValue = 0) {
        if (string.IsNullOrEmpty(str)) {
            return defaultValue;
        }

        return int.Parse(str);
    }

    static public long LongParse(string str, long defaultValue = 0) {
        if (string.IsNullOrEmpty(str)) {
            return defaultValue;
        }

        return long.Parse(str);
    }

    /// <summary>
    /// Reads an integer, so "0" gives false, any other integer gives true, and "true" throws.
    /// </summary>
    static public bool BoolParse(string str, bool defaultValue) {
        if (string.IsNullOrEmpty(str)) {
            return defaultValue;
        }

        return Convert.ToBoolean(int.Parse(str));
    }

    static public float FloatParse(string str, float defaultValue = 0) {
        if (string.IsNullOrEmpty(str)) {
            return defaultValue;
        }

        return float.Parse(str);
    }

    static public double DoubleParse(string str, double defaultValue) {
        if (string.IsNullOrEmpty(str)) {
            return defaultValue;
        }

        return double.Parse(str);
    }

    /// <summary>
    /// Empty input returns defaultValue itself, not a copy. Otherwise every part must parse, so
    /// "1,,2" split on ',' throws on the empty part.
    /// </summary>
    static public List<int> IntListParse(char cah, string str, List<int> defaultValue) {
        if (string.IsNullOrEmpty(str)) {
            return defaultValue;
        }

        var parts = str.Split(cah);

        List<int> list = new List<int>();

        for (int i = 0; i < parts.Length; i++) {
            list.Add(int.Parse(parts[i]));
        }

        return list;
    }

    /// <summary>
    /// Keeps empty parts, so "a,,b" yields three entries.
    /// </summary>
    static public List<string> StringListParse(char cah, string str, List<string> defaultValue) {
        if (string.IsNullOrEmpty(str)) {
            return defaultValue;
        }

        var parts = str.Split(cah);

        List<string> list = new List<string>();

        for (int i = 0; i < parts.Length; i++) {
            list.Add(parts[i]);
        }

        return list;
    }

    /// <summary>
    /// Follows IntListParse's rules, reading each part with double.Parse.
    /// </summary>
    static public List<double> DoubleListParse(char cah, string str, List<double> defaultValue) {
        if (string.IsNullOrEmpty(str)) {
            return defaultValue;
        }

        var parts = str.Split(cah);

        List<double> list = new List<double>();

        for (int i = 0; i < parts.Length; i++) {
            list.Add(double.Parse(parts[i]));
        }

        return list;
    }
}
