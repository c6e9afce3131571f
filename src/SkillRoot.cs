/*
 * Base class for skill entries: it holds the row ID, sort index, level, status and the widgets of
 * one list item. It also supplies helpers that turn XML text into enums and numbers and apply
 * per-level upgrade formulas. ID and GetDescription throw here and must be overridden.
 * RegistReference must bind the widgets before Level or SwitchLanguage write to them, except for
 * SkillTab.Null entries, which have none.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Xml;
using System.Collections.Generic;

public abstract class SkillRoot
{
    public int ID_;
    public string Icon_;
    public int ItemIndex;
    public int Level_;

    public Text ItemTit;
    public Text ItemLab;
    public Text ItemBtnLab;
    public Image ItemIcon;
    public Button ItemBtn;

    public SkillTab SkillTab;
    public SkillType SkillType;

    public Transform SkillItem;

    public SkillStatus ItemStatus_;

    protected SkillRoot() { }
    public Sprite Icon
    {
        get
        {
            return ManaReso.LoadSprite(Icon_, Folder.UI);
        }
    }
    public string Desc
    {
        get
        {
            return Language.GetStr("SkillDesc", ID);
        }
    }
    public virtual string ID
    {
        get
        {
            throw new Exception();
        }
    }
    public virtual string Name
    {
        get
        {
            // Level 0 gives the bare name; otherwise the number is appended with no separator.
            if (Level == 0)
            {
                return Language.GetStr("SkillName", ID);
            }
            return Language.GetStr("SkillName", ID) + Level;
        }
    }
    public virtual int Level
    {
        get
        {
            return Level_;
        }
        set
        {            
            Level_ = value;
            // SkillTab.Null entries have no widgets, so only the value is stored.
            if (SkillTab == SkillTab.Null)
            {
                return;
            }
            if (Level == 0)
            {
                ManaLan.Add(ItemTit, new LanStr("SkillName", ID));
            }
            else
            {
                ManaLan.Add(ItemTit, new LanStr("SkillName", ID), Level);
            }
        }
    }
    public virtual SkillStatus ItemStatus
    {
        get
        {
            return ItemStatus_;
        }
        set
        {
            ItemStatus_  = value;
        }
    }
    /// <summary>
    /// Comparison for List.Sort, ascending by ItemIndex, with ties treated as equal.
    /// </summary>
    public static int Sort(SkillRoot skillRootA, SkillRoot skillRootB)
    {
        if (skillRootA.ItemIndex == skillRootB.ItemIndex)
        {
            return 0;
        }
        if (skillRootA.ItemIndex > skillRootB.ItemIndex)
        {
            return 1;
        }
        if (skillRootA.ItemIndex < skillRootB.ItemIndex)
        {
            return -1;
        }
        throw new Exception();
    }
    public virtual void Reactive() { }
    public virtual void RegistValue(float elapse, List<List<Skill>> useList, XmlAttributeCollection attribute) { }
    public virtual void RegistReference()
    {
        // Children named Tit, Btn, Lab, Icon and BtnLab are found through the name-to-Transform
        // dictionary that Auxiliary.CompileDic fills from SkillItem; a missing name throws
        // KeyNotFoundException.
        if (SkillTab != SkillTab.Null)
        {
            Dictionary<string, Transform> t_container = new Dictionary<string, Transform>();
            Auxiliary.CompileDic(SkillItem, t_container);
            ItemTit = t_container["Tit"].GetComponent<Text>();
            ItemBtn = t_container["Btn"].GetComponent<Button>();
            ItemLab = t_container["Lab"].GetComponent<Text>();
            ItemIcon = t_container["Icon"].GetComponent<Image>();
            ItemBtnLab = t_container["BtnLab"].GetComponent<Text>();
            ItemIcon.sprite = Icon;
        }
    }
    public virtual void SwitchLanguage()
    {
        if (SkillTab != SkillTab.Null)
        {
            ItemLab.text = GetDescription(0);
        }
    }
    public virtual void AnnulA() { }
    public virtual bool DoUse()
    {
        throw new Exception();
    }
    public virtual void ReceiveCool(float amt, bool current, bool buff = false) { }
    public virtual void UpdateStatus() { }
    protected string ImageParse(Current current)
    {
        // Coin and Diamond become inline icon tags and Cash a localized word. Free, Other and AD
        // throw, so this must not be called with them.
        if (current == Current.Coin)
        {
            return "<(金币)>";
        }
        else if (current == Current.Diamond)
        {
            return "<(钻石)>";
        }
        else if (current == Current.Cash)
        {
            return Language.GetStr("Common", "Cash");
        }
        throw new Exception(current.ToString());
    }
    protected Current CurrentParse(string str)
    {
        // Empty text means free. Codes 1 to 5 map to Coin, Diamond, Cash, Other and AD; other
        // numbers throw, and non-numeric text fails in int.Parse.
        if (string.IsNullOrEmpty(str))
        {
            return Current.Free;
        }
        int t = int.Parse(str);
        if (t == 1)
        {
            return Current.Coin;
        }
        else if (t == 2)
        {
            return Current.Diamond;
        }
        else if (t == 3)
        {
            return Current.Cash;
        }
        else if (t == 4)
        {
            return Current.Other;
        }
        else if (t == 5)
        {
            return Current.AD;
        }
        throw new Exception(t.ToString());
    }
    protected SkillTab SkillClassParse(string str)
    {
        // Empty text gives SkillTab.Null, which the widget methods treat as having no UI. Codes 1
        // to 4 map to tabs, and others throw.
        if (string.IsNullOrEmpty(str))
        {
            return SkillTab.Null;
        }
        int t = int.Parse(str);
        if (t == 1)
        {
            return SkillTab.Garden;
        }
        else if (t == 2)
        {
            return SkillTab.Elf;
        }
        else if (t == 3)
        {
            return SkillTab.Magic;
        }
        else if (t == 4)
        {
            return SkillTab.Store;
        }
        throw new Exception();
    }
    protected void UpgradeUnit(ref float target, string fml)
    {
        // Applies the unit suffix of a placeholder: the number after "*" multiplies and the number
        // after "/" divides, so "&duration&/60" turns 1800 into 30.
        if (fml.Contains("*"))
        {
            target *= float.Parse(fml.Split('*')[1]);
        }
        else if (fml.Contains("/"))
        {
            target /= float.Parse(fml.Split('/')[1]);
        }
    }
    protected void UpgradeValue(ref float target, string fml, int offset)
    {
        // Adds percentage points to a value that is already a fraction: "5%" with offset 2 adds
        // 0.10. Formulas without "%" change nothing.
        if (fml.Contains("%"))
        {
            float t = float.Parse(fml.Replace("%",string.Empty)) / 100;
            target += t * offset;
        }
    }
    //有则强化、无则无视
    protected void UpgradeValue(ref float target, float baseValue, string fml, int offset)
    {
        // Percent formulas add a share of the base per level (base 100, "10%" and offset 3 add
        // 30); plain numbers add a flat step ("2" and offset 3 add 6).
        if (target.Equal(0))
        {
            return;
        }
        if (string.IsNullOrEmpty(fml))
        {
            return;
        }
        if (fml.Contains("%"))
        {
            float t = float.Parse(fml.Replace("%", string.Empty)) / 100;
            target += baseValue * t * offset;
        }
        else
        {
            target += float.Parse(fml) * offset;
        }
    }
    protected void UpgradeSkillCdBuff(ref float target,string fml, int offset)
    {
        // Each level closes the stated share of the gap to 1: 0.2 with "10%" becomes 0.28, then
        // 0.352.
        if (fml.Contains("%"))
        {
            float t = float.Parse(fml.Replace("%", string.Empty)) / 100;
            for (int i = 0; i < offset; i++)
            {
                target += (1 - target) * t;
            }
        }
    }
    protected void ValueBuffParse(out float value, out float buff, string str)
    {
        // At most one output is non-zero: "15%" gives buff 0.15 and value 0, while other text goes
        // through Auxiliary.FloatParse with default 0 and leaves buff 0.
        if (str.Contains("%"))
        {
            float t = float.Parse(str.Replace("%", string.Empty)) / 100;
            buff = t;
            value = 0;
        }
        else
        {
            buff = 0;
            value = Auxiliary.FloatParse(str, 0);
        }
    }
    protected virtual string GetDescription(int offset)
    {
        throw new Exception();
    }
}
