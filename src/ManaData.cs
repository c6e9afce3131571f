/*
 * Loads, checks, edits and writes the player's save, kept as one XML document, and reads fixed
 * game tables from bundled XML text assets. On first access, PlayerDoc loads the saved file from
 * persistent storage and compares its Version with the bundled default. It also compares an MD5 of
 * the document text with the hash kept in PlayerPrefs. When the check fails, it sets DamageLock,
 * asks ManaServer for a copy and returns null until RecoveXml installs one. The Save* methods copy
 * live state from other managers into attributes under PlayerNode, the Get* methods parse those
 * attributes back, and SaveXml hashes, encrypts and writes the whole document to disk.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Linq;
using System.Timers;
using System.Security.Cryptography;
using System.Collections.Generic;

public class ManaData
{
	/// <summary>
	/// Bundled default save, filled from the PlayerConfig text asset inside PlayerDoc's getter on
	/// both server-download paths, so it is loaded before RecoveXml reads its Version.
	/// </summary>
	public static XmlDocument DefaultDoc = new XmlDocument();
	/// <summary>
	/// Cached root element; it is set on the first read of PlayerNode and is not cleared when
	/// PlayerDoc_ is replaced.
	/// </summary>
	public static XmlNode PlayerNode_;
	public static XmlDocument PlayerDoc_;
	/// <summary>
	/// Reading this first reads PlayerDoc, so the first access can start the whole load-and-check
	/// sequence.
	/// </summary>
	public static XmlNode PlayerNode
	{
		get
		{
			if (PlayerNode_ == null)
				PlayerNode_ = PlayerDoc.SelectSingleNode("PlayerConfig");
			return PlayerNode_;
		}
		set
		{
			PlayerNode_ = value;
		}
	}
	public static XmlDocument PlayerDoc
	{
		get
		{
			// A null return on the damage paths leaves PlayerDoc_ empty, so the next read repeats
			// the full load and check.
			if (PlayerDoc_ == null)
			{
				int Version = 0;
				int savedVersion = 0;
				XmlDocument Doc = new XmlDocument();
				string filePath = Application.persistentDataPath + "/PlayerConfig.xml";
				if (File.Exists(filePath))
				{
					using (StreamReader reader = new StreamReader(filePath))
						Doc.LoadXml(reader.ReadToEnd());
					// The file on disk is the output of Auxiliary.EncryptXml from SaveXml, so it
					// goes through DecryptXml before any node is read.
					Auxiliary.DecryptXml(Doc);
					var textAsset = ManaReso.Load<TextAsset>("PlayerConfig", Folder.Config);
					DefaultDoc.LoadXml(textAsset.text);
					// The bundled version number is the first attribute of the default's Version
					// element.
					Version = int.Parse(DefaultDoc.SelectSingleNode("PlayerConfig").SelectSingleNode("Version").Attributes[0].Value);
					var node = Doc.SelectSingleNode("PlayerConfig").SelectSingleNode("Version");
					// A save with no Version element is replaced both in memory and on disk by the
					// default.
					if (node == null)
					{
						using (StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/PlayerConfig.xml"))
							writer.Write(DefaultDoc.OuterXml);
						PlayerDoc_ = DefaultDoc;
					}
					else
					{
						savedVersion = int.Parse(node.Attributes[0].Value);
						// A save older than the bundle is dropped in memory only, for example
						// saved 3 against bundled 4; the file on disk stays as it is until the
						// next SaveXml.
						if (savedVersion < Version)
						{
							PlayerDoc_ = DefaultDoc;
						}
						else
						{
							// SaveXml stores the MD5 of the unencrypted OuterXml, so this check
							// expects decryption to give back exactly that text; any difference
							// counts as damage.
							var data = Encoding.UTF8.GetBytes(Doc.OuterXml);
							HashAlgorithm MD5 = new MD5CryptoServiceProvider();
							if (PlayerPrefs.GetString("config") != Auxiliary.ToString(MD5.ComputeHash(data)))
							{
								Debug.LogWarning("Damage");
								ManaDebug.Log("Damage");
								DamageLock = true;
								// Recovery is asynchronous: RecoveXml runs when the server
								// answers, and until then every read of PlayerDoc returns null.
								ManaServer.Download(PlayerPrefs.GetString("id"), RecoveXml);
								return null;
							}
							else
							{
								PlayerDoc_ = Doc;
							}
						}
					}
				}
				else
				{
					var textAsset = ManaReso.Load<TextAsset>("PlayerConfig", Folder.Config);
					DefaultDoc.LoadXml(textAsset.text);
					// SaveXml writes a non-empty id, so a missing file with an id present is
					// treated as a damaged save; a first run, or a run after ResetPlayerConfig,
					// gets the default.
					if (!string.IsNullOrEmpty(PlayerPrefs.GetString("id")))
					{
						Debug.LogWarning("Damage");
						ManaDebug.Log("Damage");
						DamageLock = true;
						ManaServer.Download(PlayerPrefs.GetString("id"), RecoveXml);
						return null;
					}
					PlayerDoc_ = DefaultDoc;
				}
			}
			return PlayerDoc_;
		}
		set
		{
			PlayerDoc_ = value;
		}
	}
	/// <summary>
	/// Set while a server recovery is pending and cleared by RecoveXml.
	/// </summary>
	public static bool DamageLock = false;
	/// <summary>
	/// Runs only once Initializer.Complete is set. The id and hash go to PlayerPrefs first, and the
	/// hash is of the plain text, which matches the check in PlayerDoc.
	/// </summary>
	public static void SaveXml()
	{
		if (Initializer.Complete)
		{
			var data = Encoding.UTF8.GetBytes(PlayerDoc.OuterXml);
			HashAlgorithm MD5 = new MD5CryptoServiceProvider();
			PlayerPrefs.SetString("id", ManaServer.ID);
			PlayerPrefs.SetString("config", Auxiliary.ToString(MD5.ComputeHash(data)));
			// Encryption works on a copy rebuilt from OuterXml, so the in-memory PlayerDoc stays
			// readable by the Get* methods.
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(PlayerDoc.OuterXml);
			Auxiliary.EncryptXml(doc);
			using (var sw = new StreamWriter(Application.persistentDataPath + "/PlayerConfig.xml"))
				sw.Write(doc.OuterXml);
		}
	}
	/// <summary>
	/// Server callback for both damage paths. When the reply has key "l", its text becomes the save
	/// and its Version is raised to the bundled one, so the next load does not drop it as outdated.
	/// Otherwise a fresh default is loaded. Nothing is written to disk here.
	/// </summary>
	public static void RecoveXml(LitJson.JsonData jsonData)
	{
		DamageLock = false;
		if (jsonData.Inst_Object.Keys.Contains("l"))
		{
			PlayerDoc_ = new XmlDocument();
			PlayerDoc_.LoadXml(jsonData["l"].ToString());
			SavePlayerInt("Version", int.Parse(DefaultDoc.SelectSingleNode("PlayerConfig").SelectSingleNode("Version").Attributes[0].Value));
		}
		else
		{
			var textAsset = ManaReso.Load<TextAsset>("PlayerConfig", Folder.Config);
			PlayerDoc_ = new XmlDocument();
			PlayerDoc_.LoadXml(textAsset.text);
		}
	}
	/// <summary>
	/// Skipped during TutorialA or before ManaCenter.Complete. RemoveAll clears SkillList's
	/// children and its attributes, then one Skill element is appended per entry in list order;
	/// entries of any other SkillType are left out.
	/// </summary>
	public static void SaveSkillList()
	{
		if (ManaTutorial.TutorialA || !ManaCenter.Complete)
			return;
		XmlNode node = PlayerNode.SelectSingleNode("SkillList");
		node.RemoveAll();
		for (int i = 0; i < ManaCenter.SkillList.Count; i++)
		{
			if (ManaCenter.SkillList[i].SkillType == SkillType.Skill)
			{
				var skill = (Skill)ManaCenter.SkillList[i];
				// node is moved to the new child so the attributes land on it, and it is set back
				// to SkillList before the next entry.
				node = node.AppendChild(PlayerDoc.CreateNode(XmlNodeType.Element, "Skill", string.Empty));
				var attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("ID"));
				attribute.Value = skill.ID;
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("SkillType"));
				attribute.Value = skill.SkillType.ToString();
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("ItemStatus"));
				attribute.Value = skill.ItemStatus.ToString();
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("Level"));
				attribute.Value = skill.Level.ToString();
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("CoolTimer"));
				// The "0" format rounds to a whole number, for example 12.6 becomes "13"; only
				// Skill and BigSkill store timers.
				attribute.Value = skill.CoolTimer.ToString("0");
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("UseTimer"));
				attribute.Value = skill.UseTimer.ToString("0");
				node = PlayerNode.SelectSingleNode("SkillList");
				continue;
			}
			if (ManaCenter.SkillList[i].SkillType == SkillType.Pack)
			{
				var pack = (Pack)ManaCenter.SkillList[i];
				node = node.AppendChild(PlayerDoc.CreateNode(XmlNodeType.Element, "Skill", string.Empty));
				var attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("ID"));
				attribute.Value = pack.ID;
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("SkillType"));
				attribute.Value = pack.SkillType.ToString();
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("ItemStatus"));
				attribute.Value = pack.ItemStatus.ToString();
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("Level"));
				attribute.Value = pack.Level.ToString();
				node = PlayerNode.SelectSingleNode("SkillList");
				continue;
			}
			if (ManaCenter.SkillList[i].SkillType == SkillType.Ability)
			{
				var ability = (Ability)ManaCenter.SkillList[i];
				node = node.AppendChild(PlayerDoc.CreateNode(XmlNodeType.Element, "Skill", string.Empty));
				var attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("ID"));
				attribute.Value = ability.ID;
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("SkillType"));
				attribute.Value = ability.SkillType.ToString();
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("ItemStatus"));
				attribute.Value = ability.ItemStatus.ToString();
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("Level"));
				attribute.Value = ability.Level.ToString();
				node = PlayerNode.SelectSingleNode("SkillList");
				continue;
			}
			if (ManaCenter.SkillList[i].SkillType == SkillType.BigSkill)
			{
				var bigSkill = (BigSkill)ManaCenter.SkillList[i];
				node = node.AppendChild(PlayerDoc.CreateNode(XmlNodeType.Element, "Skill", string.Empty));
				var attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("ID"));
				attribute.Value = bigSkill.ID;
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("SkillType"));
				attribute.Value = bigSkill.SkillType.ToString();
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("ItemStatus"));
				attribute.Value = bigSkill.ItemStatus.ToString();
				// Only BigSkill entries carry BarStatus.
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("BarStatus"));
				attribute.Value = bigSkill.BarStatus.ToString();
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("Level"));
				attribute.Value = bigSkill.Level.ToString();
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("CoolTimer"));
				attribute.Value = bigSkill.CoolTimer.ToString("0");
				attribute = node.Attributes.Append(PlayerDoc.CreateAttribute("UseTimer"));
				attribute.Value = bigSkill.UseTimer.ToString("0");
				node = PlayerNode.SelectSingleNode("SkillList");
				continue;
			}
		}
	}
	/// <summary>
	/// Stores unlocked achievement IDs as one space-separated string, for example unlocked 1 and 4
	/// give "1 4", which GetAchieveList parses.
	/// </summary>
	public static void SaveAchieve()
	{
		XmlNode AchieveListNode = PlayerNode.SelectSingleNode("AchieveList");
		AchieveListNode.Attributes[0].Value = string.Empty;
		foreach (KeyValuePair<int, Achieve> item in ManaAchieve.AchieveDic)
		{
			if (!item.Value.Lock)
				AchieveListNode.Attributes[0].Value += item.Value.ID_ + " ";
		}
		// Drops the trailing space; with nothing unlocked the value stays empty.
		AchieveListNode.Attributes[0].Value = AchieveListNode.Attributes[0].Value.TrimEnd(' ');
		// AchieveData attributes are positional; indices 0 to 7 must keep the same order that
		// GetAchieveData reads them in.
		PlayerNode.SelectSingleNode("AchieveData").Attributes[0].Value = ManaCenter.AdAmt.ToString("0");
		PlayerNode.SelectSingleNode("AchieveData").Attributes[1].Value = ManaCenter.SkillAmt.ToString("0");
		PlayerNode.SelectSingleNode("AchieveData").Attributes[2].Value = ManaCenter.SignAmt.ToString("0");
		PlayerNode.SelectSingleNode("AchieveData").Attributes[3].Value = ManaCenter.ShareAmt.ToString("0");
		PlayerNode.SelectSingleNode("AchieveData").Attributes[4].Value = ManaCenter.ElfLevel.ToString("0");
		PlayerNode.SelectSingleNode("AchieveData").Attributes[5].Value = ManaCenter.MiniGameAmt.ToString("0");
		PlayerNode.SelectSingleNode("AchieveData").Attributes[6].Value = ManaCenter.FlowerCoin.ToString("0");
		PlayerNode.SelectSingleNode("AchieveData").Attributes[7].Value = ManaCenter.TotalPerson.ToString("0");
	}
	/// <summary>
	/// Not saved while visiting or during TutorialA. Each slot becomes "ID,Index" with a space
	/// between slots, for example "5,0 7,2", the format GetPlantList splits.
	/// </summary>
	public static void SavePlantList()
	{
		if (ManaVisit.InVisit || ManaTutorial.TutorialA)
			return;
		var PlantItemListAttributes = PlayerNode.SelectSingleNode("PlantList").Attributes;
		PlantItemListAttributes[0].Value = string.Empty;
		for (int i = 0; i < ManaGarden.PlantList.Count; i++)
		{
			var slot = ManaGarden.PlantList[i];
			PlantItemListAttributes[0].Value += slot.ID + "," + slot.Index + " ";
		}
		PlantItemListAttributes[0].Value = PlantItemListAttributes[0].Value.TrimEnd(' ');
	}
	/// <summary>
	/// Booleans are stored as integers through ToInt, which GetPlayerBool turns back with ToBool;
	/// Coin, Diamond and timers are rounded by the "0" format.
	/// </summary>
	public static void SaveCommon()
	{
		PlayerNode.SelectSingleNode("Coin").Attributes[0].Value = ManaCenter.Coin.ToString("0");
		PlayerNode.SelectSingleNode("Diamond").Attributes[0].Value = ManaCenter.Diamond.ToString("0");
		PlayerNode.SelectSingleNode("SignTime").Attributes[0].Value = ManaSign.SignTime.ToString();
		PlayerNode.SelectSingleNode("SignIndex").Attributes[0].Value = ManaSign.SignIndex.ToString();
		PlayerNode.SelectSingleNode("SignRound").Attributes[0].Value = ManaSign.SignRound.ToString();
		PlayerNode.SelectSingleNode("QuitFlag").Attributes[0].Value = ManaServer.Connect.ToInt().ToString();
		PlayerNode.SelectSingleNode("QuitTime").Attributes[0].Value = ManaServer.Time.ToString();
		PlayerNode.SelectSingleNode("MiniTimer").Attributes[0].Value = ManaCenter.MiniTimer.ToString("0");
		PlayerNode.SelectSingleNode("CircleTimer").Attributes[0].Value = ManaCenter.CircleTimer.ToString("0");
		PlayerNode.SelectSingleNode("ID").Attributes[0].Value = ManaServer.ID;
		PlayerNode.SelectSingleNode("Player").Attributes[0].Value = ManaPlayer.SelePlayer;
		PlayerNode.SelectSingleNode("Language").Attributes[0].Value = ManaLan.CurrentLan.ToString();
		PlayerNode.SelectSingleNode("MiniGameIndex").Attributes[0].Value = ManaMiniGame.MiniGameIndex.ToString();
		PlayerNode.SelectSingleNode("TutorialA").Attributes[0].Value = ManaTutorial.TutorialA.ToInt().ToString();
		PlayerNode.SelectSingleNode("TutorialB").Attributes[0].Value = ManaTutorial.TutorialB_.ToInt().ToString();
		PlayerNode.SelectSingleNode("TutorialC").Attributes[0].Value = ManaTutorial.TutorialC_.ToInt().ToString();
		PlayerNode.SelectSingleNode("TutorialIndexA").Attributes[0].Value = ManaTutorial.TutorialIndexA.ToString();
		PlayerNode.SelectSingleNode("TutorialIndexB").Attributes[0].Value = ManaTutorial.TutorialIndexB.ToString();
		PlayerNode.SelectSingleNode("TutorialIndexC").Attributes[0].Value = ManaTutorial.TutorialIndexC.ToString();
	}
	/// <summary>
	/// Same space-separated ID format as SaveAchieve, read back by GetFlowerList; Trim removes
	/// spaces at both ends.
	/// </summary>
	public static void SaveFlowerList()
	{		
		var attribute = PlayerNode.SelectSingleNode("FlowerList").Attributes[0];
		attribute.Value = string.Empty;
		foreach (KeyValuePair<int, FlowerInfo> flower in ManaGarden.FlowerInfoDic)
		{
			if (flower.Value.Unlock)
				attribute.Value += flower.Value.ID_ + " ";
		}
		attribute.Value = attribute.Value.Trim(' ');
	}
	/// <summary>
	/// Updates only the in-memory document; SaveXml must run afterwards to persist it.
	/// </summary>
	public static void SavePlayerConfig()
	{
		if (Initializer.Complete)
		{
			SaveSkillList();
			SaveAchieve();
			SavePlantList();
			SaveCommon();
			SaveFlowerList();
		}
	}
	/// <summary>
	/// An empty id stops a later missing file from being fetched from the server. Version "0" makes
	/// the next load treat the saved file as older whenever the bundled version is higher, so the
	/// default replaces it.
	/// </summary>
	public static void ResetPlayerConfig()
	{
		PlayerPrefs.SetString("id", string.Empty);
		PlayerNode.SelectSingleNode("Version").Attributes[0].Value = "0";
		SavePlayerConfig();
		ManaCenter.SaveLock = true;
	}
	/// <summary>
	/// Every GetPlayer* reads the first attribute of the named child of the root. int.Parse throws
	/// on non-numeric text, and a missing child gives a NullReferenceException.
	/// </summary>
	public static int GetPlayerInt(string node)
	{
		return int.Parse(PlayerNode.SelectSingleNode(node).Attributes[0].Value);
	}
	public static bool GetPlayerBool(string node)
	{
		return int.Parse(PlayerNode.SelectSingleNode(node).Attributes[0].Value).ToBool();
	}
	public static float GetPlayerFloat(string node)
	{
		return float.Parse(PlayerNode.SelectSingleNode(node).Attributes[0].Value);
	}
	public static string GetPlayerString(string node)
	{
		return PlayerNode.SelectSingleNode(node).Attributes[0].Value;
	}
	public static double GetPlayerDouble(string node)
	{
		return double.Parse(PlayerNode.SelectSingleNode(node).Attributes[0].Value);
	}
	/// <summary>
	/// The SavePlayer* setters change memory only and write the same first attribute the getters
	/// read.
	/// </summary>
	public static void SavePlayerInt(string node, int value)
	{
		PlayerNode.SelectSingleNode(node).Attributes[0].Value = value.ToString();
	}
	public static void SavePlayerBool(string node, bool value)
	{
		PlayerNode.SelectSingleNode(node).Attributes[0].Value = value.ToInt().ToString();
	}
	public static void SavePlayerFloat(string node, float value)
	{
		PlayerNode.SelectSingleNode(node).Attributes[0].Value = value.ToString();
	}
	public static void SavePlayerString(string node, string value)
	{
		PlayerNode.SelectSingleNode(node).Attributes[0].Value = value;
	}
	public static void SavePlayerDouble(string node, double value)
	{
		PlayerNode.SelectSingleNode(node).Attributes[0].Value = value.ToString();
	}
	/// <summary>
	/// Parses the string written by SaveFlowerList into a new list.
	/// </summary>
	public static List<int> GetFlowerList()
	{
		var FlowerList = new List<int>();
		var FlowerListAttributes = PlayerNode.SelectSingleNode("FlowerList").Attributes;
		return Auxiliary.IntListParse(' ', FlowerListAttributes[0].Value, FlowerList);
	}
	public static List<int> GetAchieveList()
	{
		return Auxiliary.IntListParse(' ', GetPlayerString("AchieveList"), new List<int>());
	}
	/// <summary>
	/// Takes the first item of offline_config and returns its attributes 1 to 3 in order, skipping
	/// attribute 0.
	/// </summary>
	public static List<string> GetOfflineConfig()
	{
		var textAsset = ManaReso.Load<TextAsset>("offline_config", Folder.Config);
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(textAsset.text);
		var node = doc.SelectSingleNode("data").SelectSingleNode("item");
		return new List<string>() { node.Attributes[1].Value, node.Attributes[2].Value, node.Attributes[3].Value };
	}
	/// <summary>
	/// Values come back in the order SaveAchieve writes them, index 0 AdAmt through index 7
	/// TotalPerson.
	/// </summary>
	public static List<double> GetAchieveData()
	{
		var result = new List<double>();
		result.Add(double.Parse(PlayerNode.SelectSingleNode("AchieveData").Attributes[0].Value));
		result.Add(double.Parse(PlayerNode.SelectSingleNode("AchieveData").Attributes[1].Value));
		result.Add(double.Parse(PlayerNode.SelectSingleNode("AchieveData").Attributes[2].Value));
		result.Add(double.Parse(PlayerNode.SelectSingleNode("AchieveData").Attributes[3].Value));
		result.Add(double.Parse(PlayerNode.SelectSingleNode("AchieveData").Attributes[4].Value));
		result.Add(double.Parse(PlayerNode.SelectSingleNode("AchieveData").Attributes[5].Value));
		result.Add(double.Parse(PlayerNode.SelectSingleNode("AchieveData").Attributes[6].Value));
		result.Add(double.Parse(PlayerNode.SelectSingleNode("AchieveData").Attributes[7].Value));
		return result;
	}
	/// <summary>
	/// With node given, reads that element's PlantList instead of the player's own. An empty value
	/// gives an empty list; "5,0 7,2" gives two KV entries built from 5 and 0 and from 7 and 2.
	/// </summary>
	public static List<KV<int, int>> GetPlantList(XmlNode node = null)
	{
		var result = new List<KV<int, int>>();
		XmlNode PlantItemListNode;
		if (node == null)
			PlantItemListNode = PlayerNode.SelectSingleNode("PlantList");
		else
			PlantItemListNode = node.SelectSingleNode("PlantList");
		if (!string.IsNullOrEmpty(PlantItemListNode.Attributes[0].Value))
		{
			var strs = PlantItemListNode.Attributes[0].Value.Split(' ');
			for (int i = 0; i < strs.Length; i++)
			{
				result.Add(new KV<int, int>(int.Parse(strs[i].Split(',')[0]), int.Parse(strs[i].Split(',')[1])));
			}
		}
		return result;
	}
	/// <summary>
	/// Returns the attribute collections of the Skill elements themselves, not copies, in the order
	/// SaveSkillList wrote them.
	/// </summary>
	public static List<XmlAttributeCollection> GetSkillList(XmlNode node = null)
	{
		List<XmlAttributeCollection> result = new List<XmlAttributeCollection>();
		XmlNodeList SkillListNode;
		if (node == null)
			SkillListNode = PlayerNode.SelectSingleNode("SkillList").ChildNodes;
		else
			SkillListNode = node.SelectSingleNode("SkillList").ChildNodes;
		for (int i = 0; i < SkillListNode.Count; i++)
		{
			result.Add(SkillListNode[i].Attributes);
		}
		return result;
	}
	/// <summary>
	/// Only the first item of visit_config is used.
	/// </summary>
	public static XmlAttributeCollection GetVisitConfig()
	{
		var textAsset = ManaReso.Load<TextAsset>("visit_config", Folder.Config);
		XmlDocument config = new XmlDocument();
		config.LoadXml(textAsset.text);
		var node = config.SelectSingleNode("data").SelectSingleNode("item");
		return node.Attributes;
	}
	/// <summary>
	/// Only the first item of award_config is used.
	/// </summary>
	public static XmlAttributeCollection GetAwardConfig()
	{
		var textAsset = ManaReso.Load<TextAsset>("award_config", Folder.Config);
		XmlDocument config = new XmlDocument();
		config.LoadXml(textAsset.text);
		var node = config.SelectSingleNode("data").SelectSingleNode("item");
		return node.Attributes;
	}
	/// <summary>
	/// One XmlDocument is reloaded three times, and items are joined in the order pack, skill,
	/// ability; for example, 2 pack items and 3 skill items put the skill items at indices 2 to 4.
	/// </summary>
	public static List<XmlAttributeCollection> GetSkillConfig()
	{
		TextAsset textAsset;
		XmlDocument config = new XmlDocument();
		List<XmlNodeList> nodes = new List<XmlNodeList>();
		List<XmlAttributeCollection> attributeCollection = new List<XmlAttributeCollection>();
		textAsset = ManaReso.Load<TextAsset>("pack_config", Folder.Config);
		config.LoadXml(textAsset.text);
		nodes.Add(config.SelectSingleNode("data").SelectNodes("item"));
		textAsset = ManaReso.Load<TextAsset>("skill_config", Folder.Config);
		config.LoadXml(textAsset.text);
		nodes.Add(config.SelectSingleNode("data").SelectNodes("item"));
		textAsset = ManaReso.Load<TextAsset>("ability_config", Folder.Config);
		config.LoadXml(textAsset.text);
		nodes.Add(config.SelectSingleNode("data").SelectNodes("item"));
		for (int j = 0; j < nodes.Count; j++)
		{
			for (int k = 0; k < nodes[j].Count; k++)
			{
				attributeCollection.Add(nodes[j][k].Attributes);
			}
		}
		return attributeCollection;
	}
	/// <summary>
	/// Every item of signin_config, in document order.
	/// </summary>
	public static List<XmlAttributeCollection> GetSignConfig()
	{
		TextAsset textAsset;
		XmlNodeList nodes;
		XmlDocument config = new XmlDocument();
		List<XmlAttributeCollection> attributeCollection = new List<XmlAttributeCollection>();
		textAsset = ManaReso.Load<TextAsset>("signin_config", Folder.Config);
		config.LoadXml(textAsset.text);
		nodes = config.SelectSingleNode("data").SelectNodes("item");
		for (int j = 0; j < nodes.Count; j++)
		{
			attributeCollection.Add(nodes[j].Attributes);
		}
		return attributeCollection;
	}
	/// <summary>
	/// Every item of flower_config, in document order.
	/// </summary>
	public static List<XmlAttributeCollection> GetFlowerConfig()
	{
		TextAsset textAsset;
		XmlNodeList nodes;
		XmlDocument config = new XmlDocument();
		List<XmlAttributeCollection> attributeCollection = new List<XmlAttributeCollection>();
		textAsset = ManaReso.Load<TextAsset>("flower_config", Folder.Config);
		config.LoadXml(textAsset.text);
		nodes = config.SelectSingleNode("data").SelectNodes("item");
		for (int j = 0; j < nodes.Count; j++)
		{
			attributeCollection.Add(nodes[j].Attributes);
		}
		return attributeCollection;
	}
	/// <summary>
	/// Every item of achieve_config, in document order.
	/// </summary>
	public static List<XmlAttributeCollection> GetAchieveConfig()
	{
		TextAsset textAsset;
		XmlNodeList nodes;
		XmlDocument config = new XmlDocument();
		List<XmlAttributeCollection> attributeCollection = new List<XmlAttributeCollection>();
		textAsset = ManaReso.Load<TextAsset>("achieve_config", Folder.Config);
		config.LoadXml(textAsset.text);
		nodes = config.SelectSingleNode("data").SelectNodes("item");
		for (int j = 0; j < nodes.Count; j++)
		{
			attributeCollection.Add(nodes[j].Attributes);
		}
		return attributeCollection;
	}
}
