/*
 * Looks up text in language_config from the Config bundle by Sheet and ID and returns the column
 * named after Lan. The XML is parsed on the first GetStr call and cached in StrDic. SwitchLanguage
 * only sets Lan, so later lookups read another column without reloading.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// 多语言表: Config 包的 language_config, 每行为 Sheet ID 与各语言的文字
/// </summary>
public class Language
{
    public static Lan Lan;
    public static Dictionary<string, XmlAttributeCollection> StrDic;

    public static string GetStr(string sheet, string id)
    {
        if (StrDic == null)
        {
            StrDic = new Dictionary<string, XmlAttributeCollection>();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(ManaReso.Load<TextAsset>("language_config", Folder.Config).text);
            foreach (XmlNode node in doc.SelectSingleNode("data").SelectNodes("item"))
            {
                // The key is Sheet/ID, so Sheet Common with ID ShareUrl gives Common/ShareUrl. A
                // duplicate key makes Add throw.
                StrDic.Add(node.Attributes["Sheet"].Value + "/" + node.Attributes["ID"].Value, node.Attributes);
            }
        }
        XmlAttributeCollection attributes;
        if (!StrDic.TryGetValue(sheet + "/" + id, out attributes))
            throw new Exception(sheet + "/" + id);
        // The two characters backslash and n in the XML become a real newline. An unknown key
        // throws above with the key as its message.
        return attributes[Lan.ToString()].Value.Replace("\\n", "\n");
    }

    public static void SwitchLanguage(Lan lan)
    {
        Lan = lan;
    }

    public static string GetShareUrl()
    {
        return GetStr("Common", "ShareUrl");
    }
}
