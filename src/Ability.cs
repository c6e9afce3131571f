/*
 * Holds one configurable ability whose settings come from XML attributes read by position. Its
 * status (Lock, UnLock, Upgrade) drives the list button's label and the shared "Fe_" info panel.
 * Once unlocked, the current-level values in the New* fields are added into ManaCenter totals by
 * UseA and taken back out by AnnulA. Upgrade therefore runs AnnulA, recomputes the New* fields,
 * then runs UseA again so the totals never count a level twice. RegistValue restores a saved level
 * by replaying the upgrade steps from the base values.
 */
#region namespace

using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

#endregion

public class Ability : SkillRoot {
    /// <summary>
    /// Base values as configured, used as the starting point for every level; the New* fields
    /// further down hold what is actually applied at the current level.
    /// </summary>
    public float Person;
    public float SkillCD;
    public float CoinPerson;
    public double UpgradeAmt;
    public float Plus;
    public float PersonBuff;
    public float SkillCdBuff;
    public int UnlockLv;
    public float UnlockAmt;
    public float UnlockAheadAmt;
    public string UnlockPos;
    public Current UnlockCur;
    public Current UpgradeCur;
    public Current UnlockAheadCur;
    public string Label;
    public string Anim;
    public string UpgradeCD;
    public string UpgradeFml;
    public string UpgradePlus;
    public string UpgradePerson;
    public string Elf;
    public string Item;
    /// <summary>
    /// Current-level values that UseA adds to ManaCenter and AnnulA subtracts, so they must not
    /// change between those two calls except through the Upgrade path.
    /// </summary>
    public float NewPlus;
    public float NewPerson;
    public float NewSkillCD;
    public float NewSkillCdBuff;
    public float NewPersonBuff;
    public float NewCoinPerson;
    public double NewUpgradeAmt;
    /// <summary>
    /// Makes the Anim handling in UseA run once per instance, even though UseA runs again on every
    /// upgrade.
    /// </summary>
    public bool ElfLock = true;

    public Ability(XmlAttributeCollection attribute) {
        // Attributes are read by index, so the XML attribute order must match these positions
        // exactly.
        ID_ = int.Parse(attribute[0].Value);
        Icon_ = attribute[20].Value;
        Anim = attribute[21].Value;
        Label = attribute[22].Value;
        UnlockPos = attribute[12].Value;
        UpgradeCD = attribute[18].Value;
        UpgradeFml = attribute[15].Value;
        UpgradePlus = attribute[16].Value;
        UpgradePerson = attribute[17].Value;
        UnlockLv = Auxiliary.IntParse(attribute[7].Value, 0);
        ItemIndex = Auxiliary.IntParse(attribute[3].Value, 0);
        UnlockAmt = Auxiliary.FloatParse(attribute[11].Value, 0f);
        UnlockAheadAmt = Auxiliary.FloatParse(attribute[9].Value, 0f);
        SkillTab = SkillClassParse(attribute[2].Value);
        // Depends on UnlockAmt being assigned first, because an empty upgrade cost falls back to
        // the unlock cost.
        UpgradeAmt = UpgradeAmtParse(attribute[14].Value);
        UnlockCur = CurrentParse(attribute[10].Value);
        UpgradeCur = CurrentParse(attribute[13].Value);
        UnlockAheadCur = CurrentParse(attribute[8].Value);
        // Each of these three attributes yields a pair of values: a flat amount and a buff
        // counterpart.
        ValueBuffParse(out Person, out PersonBuff, attribute[5].Value);
        ValueBuffParse(out SkillCD, out SkillCdBuff, attribute[6].Value);
        ValueBuffParse(out CoinPerson, out Plus, attribute[4].Value);
        SkillType = SkillType.Ability;
    }

    public override string ID {
        get { return "Ability" + ID_; }
    }

    public override SkillStatus ItemStatus {
        get { return ItemStatus_; }
        set {
            ItemStatus_ = value;
            // While locked, a free early unlock leaves the button disabled, and the label shows
            // the required level; otherwise the button stays clickable so the early-unlock cost
            // can be paid.
            if (ItemStatus_ == SkillStatus.Lock) {
                if (UnlockAheadCur == Current.Free) {
                    ItemBtn.interactable = false;
                    ManaLan.Add(ItemBtnLab, new LanStr("UI", "Fe_BtnLab1"), "\n", new LanStr("UI", "Fe_BtnLab4"), UnlockLv.ToString());
                }
                else {
                    ItemBtn.interactable = true;
                    ManaLan.Add(ItemBtnLab, new LanStr("UI", "Fe_BtnLab0"), "\n", new LanStr("UI", "Fe_BtnLab4"), UnlockLv.ToString());
                }
            }
            else if (ItemStatus_ == SkillStatus.UnLock) {
                ItemBtn.interactable = true;
                ItemBtnLab.text = Language.GetStr("UI", "Fe_BtnLab1") + "\n" + ImageParse(UnlockCur) + Auxiliary.ShrinkNumberStr(UnlockAmt, 1);
            }
            else if (ItemStatus_ == SkillStatus.Upgrade) {
                ItemBtn.interactable = true;
                ItemBtnLab.text = Language.GetStr("UI", "Fe_BtnLab2") + "\n" + ImageParse(UpgradeCur) + Auxiliary.ShrinkNumberStr(NewUpgradeAmt, 1);
            }
        }
    }

    public void UnlockTab() {
        // Clears the materials and enables the buttons of the three tabs; it is called only for
        // "Ability1" once its level is above zero.
        ManaReso.Get<Graphic>("F_Elf").material = null;
        ManaReso.Get<Graphic>("F_Store").material = null;
        ManaReso.Get<Graphic>("F_Magic").material = null;
        ManaReso.Get<Graphic>("F_ElfLab").material = null;
        ManaReso.Get<Graphic>("F_StoreLab").material = null;
        ManaReso.Get<Graphic>("F_MagicLab").material = null;
        ManaReso.Get<Button>("F_Elf").interactable = true;
        ManaReso.Get<Button>("F_Store").interactable = true;
        ManaReso.Get<Button>("F_Magic").interactable = true;
    }

    public override void Reactive() {
        // A level of zero means UseA has never added anything, so there is nothing to remove.
        if (Level <= 0) {
            return;
        }
        AnnulA();
    }

    public override void RegistValue(float elapse, List<List<Skill>> useList, XmlAttributeCollection attribute) {
        Level = int.Parse(attribute[3].Value);
        ItemStatus_ = (SkillStatus)Enum.Parse(typeof(SkillStatus), attribute[2].Value);
        // Every load starts the New* values from base and then replays upgrades, so the result
        // depends only on the saved level.
        NewPlus = Plus;
        NewPerson = Person;
        NewSkillCD = SkillCD;
        NewSkillCdBuff = SkillCdBuff;
        NewPersonBuff = PersonBuff;
        NewCoinPerson = CoinPerson;
        NewUpgradeAmt = UpgradeAmt;
        // Only "Ability1" mirrors its level into ManaCenter.Level, which other abilities compare
        // against their UnlockLv.
        if (ID == "Ability1") {
            ManaCenter.Level = Level;
            if (Level > 0) {
                UnlockTab();
            }
        }
        if (ItemStatus_ == SkillStatus.Upgrade) {
            // Level 1 is the unlocked state, so Level - 1 upgrades are replayed. For example, at
            // Level 3 UpgradeFml is applied twice, each time with "a" replaced by the current cost
            // written to two decimals.
            for (int i = 0; i < (Level - 1); i++) {
                NewUpgradeAmt = Auxiliary.FmlParse(UpgradeFml, "a", NewUpgradeAmt.ToString("0.00"));
            }
            UpgradeValue(ref NewPlus, UpgradePlus, Level - 1);
            UpgradeValue(ref NewPersonBuff, UpgradePerson, Level - 1);
            UpgradeSkillCdBuff(ref NewSkillCdBuff, UpgradeCD, Level - 1);
            UpgradeValue(ref NewPerson, Person, UpgradePerson, Level - 1);
            UpgradeValue(ref NewSkillCD, SkillCD, UpgradeCD, Level - 1);
            UpgradeValue(ref NewCoinPerson, CoinPerson, UpgradePlus, Level - 1);
            // Reapplies the restored values and slots. UseB is not part of this restore path.
            UseA();
            UseC();
        }
        else if (ItemStatus_ == SkillStatus.UnLock) {
            ManaUI.UpdateHint();
        }
        // Assigning the property to itself runs the setter so the button label matches the
        // restored status.
        ItemStatus = ItemStatus;
        // Listeners are cleared first so that repeated loads do not stack OnClick handlers.
        ItemBtn.onClick.RemoveAllListeners();
        ItemBtn.onClick.AddListener(OnClick);
        ItemLab.text = GetDescription(0);
    }

    public override void SwitchLanguage() {
        base.SwitchLanguage();
        ItemStatus = ItemStatus;
    }

    protected void UseA() {
        if (ElfLock) {
            ElfLock = false;
            // Anim is a comma list whose first token picks the branch. For example, "Elf,A,B" adds
            // A and B to ManaGarden.ElfList and sets Elf to A, while "Item,X" tweens object X and
            // sets Item to X.
            if (!string.IsNullOrEmpty(Anim)) {
                //Elf就是新播种
                if (Anim.Contains("Elf")) {
                    string[] arr = Anim.Split(',');
                    for (int i = 1; i < arr.Length; i++) {
                        ManaGarden.ElfList.Add(arr[i].ToEnum<ObjType>());
                    }
                    Elf = arr[1];
                }
                //Item就是道具
                else if (Anim.Contains("Item")) {
                    string[] arr = Anim.Split(',');
                    for (int i = 1; i < arr.Length; i++) {
                        ManaReso.Get(arr[i]).TweenForSr();
                    }
                    Item = arr[1];
                }
            }
        }
        //Ability值变化
        ManaCenter.Person += NewPerson;
        ManaCenter.CoinPerson += NewCoinPerson;
        ManaCenter.SkillPlus += NewPlus;
        ManaCenter.SkillPersonBuff += NewPersonBuff;
        // ReceiveCool is sent to every skill only when the value is nonzero within 0.0005,
        // matching the Math.Abs checks in AnnulA so the additions and removals pair up. The third
        // argument is true only for the buff value.
        if (!NewSkillCD.Equal(0, 0.0005f)) {
            for (int i = 0; i < ManaCenter.SkillList.Count; i++) {
                ManaCenter.SkillList[i].ReceiveCool(NewSkillCD, false, false);
            }
        }
        if (!NewSkillCdBuff.Equal(0, 0.0005f)) {
            for (int i = 0; i < ManaCenter.SkillList.Count; i++) {
                ManaCenter.SkillList[i].ReceiveCool(NewSkillCdBuff, false, true);
            }
        }
    }

    protected void UseB() {
        // Only abilities that set Elf in UseA raise ManaCenter.ElfLevel, once per Unlock or
        // Upgrade call.
        if (!string.IsNullOrEmpty(Elf)) {
            ManaCenter.ElfLevel++;
        }
    }

    protected void UseC() {
        // UnlockPos is a slot count; AnnulA locks the same number of slots, so an Upgrade leaves
        // the net slot count unchanged.
        for (int i = 0; i < Auxiliary.IntParse(UnlockPos, 0); i++) {
            ManaGarden.UnlockSlot();
        }
    }

    protected void Zoom() {
        if (!string.IsNullOrEmpty(Elf)) {
            // With no plants there is nothing to attach the new elf to, so the whole zoom sequence
            // is skipped.
            if (ManaGarden.PlantList.Count == 0) {
                return;
            }
            ManaGarden.ElfTimer = UnityEngine.Random.Range(5f, 30f);
            // A random plant receives the most recently added elf type, and the camera zoom is
            // deferred until the F_Manage0 tween finishes backward.
            Flower plant = ManaGarden.PlantList.Random().Flower;
            plant.GetElf(ManaGarden.ElfList.Last());
            ManaReso.Get("Fe_Info").TweenBacCG();
            ManaReso.Get("F_Manage").TweenBacGra();
            TweenRoot tween = ManaReso.Get("F_Manage0").GetTweenVec();
            tween.AddEventOnetime(EventType.BackwardFinish, () => {
                ManaReso.Get("MainCamera").Zoom2D(1.5f, 3f, 1f, plant.ElfList.Last());
            });
        }
        else if (!string.IsNullOrEmpty(Item)) {
            TweenRoot tween = ManaReso.Get(Item).GetTweenSr();
            Vector3 pt = ManaReso.Get(Item).position;
            // The firework point is moved to z = -2 before the tween's forward finish, and the
            // lambda captures this copy.
            pt.z = -2f;
            tween.AddEventOnetime(EventType.ForwardFinish, () => {
                ManaReso.GetFirework(pt);
            });
            ManaReso.Get("Fe_Info").TweenBacCG();
            ManaReso.Get("F_Manage").TweenBacGra();
            tween = ManaReso.Get("F_Manage0").GetTweenVec();
            tween.AddEventOnetime(EventType.BackwardFinish, () => {
                ManaReso.Get("MainCamera").Zoom2D(3.5f, 3f, 1f, ManaReso.Get(Item));
            });
        }
    }

    protected void Unlock() {
        // The lambda passed to Pay performs the unlock. It sets Level to 1 and applies the effects
        // in the order UseA, UseB, UseC, then Zoom.
        ManaCenter.Pay(ID, UnlockAmt, UnlockCur, () => {
            ManaAudio.PlayClip(Clip.SkillClip);
            ItemStatus = SkillStatus.Upgrade;
            // The hint is refreshed only for paid unlocks.
            if (UnlockCur != Current.Free) {
                ManaUI.UpdateHint();
            }
            Level = 1;
            UseA();
            UseB();
            UseC();
            Zoom();
            if (ID == "Ability1") {
                ManaCenter.Level = 1;
                UnlockTab();
            }
        }, true);
    }

    protected void OnClick() {
        ManaAudio.PlayClip(Clip.BtnClip);
        // The shared "Fe_" info panel is rebuilt on every click, and its button action is replaced
        // to suit the current status.
        ManaReso.Get("Fe_Info").TweenForCG();
        ManaReso.SetText("Fe_Tit", Name);
        ManaReso.SetSprite("Fe_Icon", Icon);
        if (ItemStatus == SkillStatus.Lock) {
            ManaReso.SetText("Fe_Lab0", string.Empty);
            ManaReso.SetText("Fe_Lab1", GetDescription(0));
            // The locked state offers the early-unlock price; the UnLock state offers the normal
            // unlock price.
            ManaReso.SetText("Fe_BtnLab", string.Format("{0}({1}{2:0})", Language.GetStr("UI", "Fe_BtnLab0"), ImageParse(UnlockAheadCur), UnlockAheadAmt.ToString("0")));
            ManaReso.SetButtonEvent("Fe_Btn", () => {
                UnlockAhead();
                ManaReso.Get("Fe_Info").TweenBacCG();
            });
        }
        else if (ItemStatus == SkillStatus.UnLock) {
            ManaReso.SetText("Fe_Lab0", string.Empty);
            ManaReso.SetText("Fe_Lab1", GetDescription(0));
            ManaReso.SetText("Fe_BtnLab", string.Format("{0}({1}{2:0})", Language.GetStr("UI", "Fe_BtnLab1"), ImageParse(UnlockCur), UnlockAmt.ToString("0")));
            ManaReso.SetButtonEvent("Fe_Btn", () => {
                Unlock();
                ManaReso.Get("Fe_Info").TweenBacCG();
            });
        }
        else if (ItemStatus == SkillStatus.Upgrade) {
            // In the Upgrade state, Fe_Lab0 shows the current level (offset 0) and Fe_Lab1 shows
            // the next level (offset 1).
            ManaReso.SetText("Fe_Lab0", GetDescription(0));
            ManaReso.SetText("Fe_Lab1", GetDescription(1));
            ManaReso.SetText("Fe_BtnLab", string.Format("{0}({1}{2:0})", Language.GetStr("UI", "Fe_BtnLab2"), ImageParse(UpgradeCur), Auxiliary.ShrinkNumberStr(NewUpgradeAmt, 1)));
            ManaReso.SetButtonEvent("Fe_Btn", () => {
                // After Upgrade is called, the list item and the open panel are rewritten with the
                // recalculated descriptions and cost.
                Upgrade();
                ItemLab.text = GetDescription(0);
                ItemBtnLab.text = Language.GetStr("UI", "Fe_BtnLab2") + "\n" + ImageParse(UpgradeCur) + Auxiliary.ShrinkNumberStr(NewUpgradeAmt, 1);
                ManaReso.SetText("Fe_Tit", Name);
                ManaReso.SetText("Fe_Lab0", GetDescription(0));
                ManaReso.SetText("Fe_Lab1", GetDescription(1));
                ManaReso.SetText("Fe_BtnLab", string.Format("{0}({1}{2:0})", Language.GetStr("UI", "Fe_BtnLab2"), ImageParse(UpgradeCur), Auxiliary.ShrinkNumberStr(NewUpgradeAmt, 1)));
            });
        }
    }

    protected void Upgrade() {
        ManaCenter.Pay(ID, NewUpgradeAmt, UpgradeCur, () => {
            ManaAudio.PlayClip(Clip.SkillClip);
            Level++;
            // The old level's contribution must be removed before the New* values change;
            // otherwise AnnulA could not subtract exactly what UseA added.
            AnnulA();
            // The next cost is derived from the one just paid by applying UpgradeFml once.
            NewUpgradeAmt = Auxiliary.FmlParse(UpgradeFml, "a", NewUpgradeAmt.ToString("0.00"));
            UpgradeValue(ref NewPlus, UpgradePlus, 1);
            UpgradeValue(ref NewPersonBuff, UpgradePerson, 1);
            UpgradeSkillCdBuff(ref NewSkillCdBuff, UpgradeCD, 1);
            UpgradeValue(ref NewPerson, Person, UpgradePerson, 1);
            UpgradeValue(ref NewSkillCD, SkillCD, UpgradeCD, 1);
            UpgradeValue(ref NewCoinPerson, CoinPerson, UpgradePlus, 1);
            UseA();
            UseB();
            UseC();
            if (ID == "Ability1") {
                ManaCenter.Level++;
            }
        }, true);
    }

    protected void UnlockAhead() {
        ManaCenter.Pay(ID, UnlockAheadAmt, UnlockAheadCur, () => {
            ManaAudio.PlayClip(Clip.SkillClip);
            // When the normal unlock is free, paying the early cost goes straight into Unlock;
            // otherwise the ability moves to UnLock and waits for the normal payment.
            if (UnlockCur == Current.Free) {
                Unlock();
            }
            else {
                ItemStatus = SkillStatus.UnLock;
            }
        }, true);
    }

    public override void AnnulA() {
        //Ability值变化
        ManaCenter.Person -= NewPerson;
        ManaCenter.CoinPerson -= NewCoinPerson;
        ManaCenter.SkillPlus -= NewPlus;
        ManaCenter.SkillPersonBuff -= NewPersonBuff;
        // Locks as many slots as UseC unlocks, parsing UnlockPos in the same way.
        for (int i = 0; i < Auxiliary.IntParse(UnlockPos, 0); i++) {
            ManaGarden.LockSlot();
        }
        if (Math.Abs(NewSkillCD) > 0.0005f) {
            for (int i = 0; i < ManaCenter.SkillList.Count; i++) {
                ManaCenter.SkillList[i].ReceiveCool(-NewSkillCD, false, false);
            }
        }
        if (Math.Abs(NewSkillCdBuff) > 0.0005f) {
            for (int i = 0; i < ManaCenter.SkillList.Count; i++) {
                ManaCenter.SkillList[i].ReceiveCool(-NewSkillCdBuff, false, true);
            }
        }
    }

    public override void UpdateStatus() {
        // Nothing happens until ManaCenter reports Complete.
        if (!ManaCenter.Complete) {
            return;
        }
        // Reaching UnlockLv moves a locked ability forward: a free one unlocks at once, and a paid
        // one becomes purchasable.
        if (ManaCenter.Level >= UnlockLv && ItemStatus == SkillStatus.Lock) {
            if (UnlockCur == Current.Free) {
                Unlock();
            }
            else {
                ItemStatus = SkillStatus.UnLock;
                ManaUI.UpdateHint();
            }
        }
    }

    protected double UpgradeAmtParse(string str) {
        // double.Parse throws on text that is not empty and not numeric.
        if (string.IsNullOrEmpty(str)) {
            return UnlockAmt;
        }
        return double.Parse(str);
    }

    protected override string GetDescription(int offset) {
        float value;
        // Splitting on both brackets turns each bracketed placeholder into its own segment. For
        // example, "Adds [&person&] people" becomes "Adds ", "&person&" and " people".
        string[] arr = Desc.Split('[', ']');
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < arr.Length; i++) {
            // Segments containing "lv" are dropped from the text entirely.
            if (arr[i].Contains("lv")) {
                continue;
            }
            if (arr[i].Contains("&person&")) {
                // A flat value takes priority over its buff, so the buff is shown only when the
                // flat base is zero.
                if (!Person.Equal(0, 0.0005f)) {
                    value = NewPerson;
                    // The value is advanced by offset levels from the current New* value; offset 1
                    // previews the next level.
                    UpgradeValue(ref value, Person, UpgradePerson, offset);
                    UpgradeUnit(ref value, arr[i]);
                    float modulus = value % 1;
                    // A value with a fractional part is shown as its floor plus "+". For example,
                    // 12.5 gives "12+", while 12 gives "12".
                    if (modulus > 0) {
                        builder.Append(Mathf.FloorToInt(value).ToString("0") + "+");
                    }
                    else {
                        builder.Append(value.ToString("0"));
                    }
                }
                else if (!PersonBuff.Equal(0, 0.0005f)) {
                    value = NewPersonBuff;
                    UpgradeValue(ref value, UpgradePerson, offset);
                    // Buffs are stored as fractions and displayed as whole percents. For example,
                    // 0.15 gives "15%".
                    builder.Append(string.Format("{0:0}%", value * 100));
                }
                continue;
            }
            if (arr[i].Contains("&skill_cd&")) {
                if (!SkillCD.Equal(0, 0.0005f)) {
                    value = NewSkillCD;
                    UpgradeValue(ref value, SkillCD, UpgradeCD, offset);
                    UpgradeUnit(ref value, arr[i]);
                    builder.Append(value.ToString("0"));
                }
                else if (!SkillCdBuff.Equal(0, 0.0005f)) {
                    value = NewSkillCdBuff;
                    UpgradeSkillCdBuff(ref value, UpgradeCD, offset);
                    builder.Append(string.Format("{0:0}%", value * 100));
                }
                continue;
            }
            if (arr[i].Contains("&coin_person&")) {
                if (!CoinPerson.Equal(0, 0.0005f)) {
                    value = NewCoinPerson;
                    UpgradeValue(ref value, CoinPerson, UpgradePlus, offset);
                    UpgradeUnit(ref value, arr[i]);
                    float modulus = value % 1;
                    if (modulus > 0) {
                        builder.Append(Mathf.FloorToInt(value).ToString("0") + "+");
                    }
                    else {
                        builder.Append(value.ToString("0"));
                    }
                }
                else if (!Plus.Equal(0, 0.0005f)) {
                    value = NewPlus;
                    UpgradeValue(ref value, UpgradePlus, offset);
                    builder.Append(string.Format("{0:0}%", value * 100));
                }
                continue;
            }
            // Text outside the placeholders is copied unchanged.
            builder.Append(arr[i]);
        }

        return builder.ToString();
    }
}
