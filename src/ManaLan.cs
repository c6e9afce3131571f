/*
 * Keeps UI texts translatable. A text is stored with its parts, where LanStr parts are looked up
 * by page and ID each time the text is built and other parts are appended as they are.
 * SwitchLanguage changes the active language and rebuilds every registered Text and TextMesh, plus
 * achievement labels and skills. Instantiate reads the saved language setting at startup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanStr
{
    #region 多语言类

    public string ID;
    public string Page;

    public LanStr(string page, string id)
    {
        ID = id;
        Page = page;
    }

    /// <summary>
    /// Resolved on every call, so it always uses the current language.
    /// </summary>
    public override string ToString()
    {
        return Language.GetStr(Page, ID);
    }

    #endregion
}

public class ManaLan : Regist
{
    #region 多语言

    public static Dictionary<Text, object[]> TextDic = new Dictionary<Text, object[]>();
    public static Dictionary<TextMesh, object[]> TextMeshDic = new Dictionary<TextMesh, object[]>();

    public static Lan CurrentLan;

    public override void Instantiate()
    {
        CurrentLan = ManaData.GetPlayerString("Language").ToEnum<Lan>();
        Language.SwitchLanguage(CurrentLan);
    }

    public static void Add(Text text, params object[] objs)
    {
        if (TextDic.ContainsKey(text))
        {
            TextDic[text] = objs;
            text.text = Translate(objs);
        }
        else
        {
            TextDic.Add(text, objs);
            text.text = Translate(objs);
        }
    }

    public static void Add(TextMesh textMesh, params object[] objs)
    {
        if (TextMeshDic.ContainsKey(textMesh))
        {
            TextMeshDic[textMesh] = objs;
            textMesh.text = Translate(objs);
        }
        else
        {
            TextMeshDic.Add(textMesh, objs);
            textMesh.text = Translate(objs);
        }
    }

    public static void SwitchLanguage(Lan lan)
    {
        CurrentLan = lan;
        Language.SwitchLanguage(lan);
        ManaCenter.SwitchLanguage();
        foreach (KeyValuePair<Text, object[]> pair in TextDic)
        {
            pair.Key.text = Translate(pair.Value);
        }
        foreach (KeyValuePair<TextMesh, object[]> pair in TextMeshDic)
        {
            pair.Key.text = Translate(pair.Value);
        }
        foreach (KeyValuePair<int, Achieve> pair in ManaAchieve.AchieveDic)
        {
            // Only achievements that have an AchieveItem get their label rebuilt.
            if (pair.Value.AchieveItem != null)
            {
                pair.Value.Lab.text = Achieve.GetDescription(pair.Value.Desc, pair.Value.TargetValue);
            }
        }
        for (int i = 0; i < ManaCenter.SkillList.Count; i++)
        {
            ManaCenter.SkillList[i].SwitchLanguage();
        }
    }

    public static string Translate(object[] objs)
    {
        string tmp = string.Empty;
        for (int i = 0; i < objs.Length; i++)
        {
            LanStr str = objs[i] as LanStr;
            if (str == null)
            {
                tmp += objs[i];
            }
            else
            {
                tmp += str.ToString();
            }
        }
        return tmp;
    }

    #endregion
}
