/*
 * Models one achievement. The constructor reads a row of XML attributes, registers the object in
 * ManaAchieve.AchieveDic and links it as the successor of its parent. Regist binds it to a UI item
 * taken from ManaReso. While the achievement is still locked, Regist also seeds its progress
 * through UpdateStatus and adds that method to ManaAchieve.DeleDic under its AchieveType. Each new
 * value goes through the CurrentValue setter, which moves the slider and switches between
 * ToProcess and ToComplete. GetAward grants the rewards and unhooks the updater, then either
 * finishes the item or hands it back and registers the successor.
 */
using System; using System.Collections.Generic; using System.Xml;

using UnityEngine; using UnityEngine.Events; using UnityEngine.UI;
public class Achieve {
    /// <summary>
    /// 原始数据
    /// </summary>
    public int ID_;
    public double CurrentValue_;
    public int Index, Parent;
    public string Icon_;
    public float Person, CoinPerson, DiamondOnce;
    public bool Delete;
    public bool Complete;
    public double TargetValue;
    public bool Lock = true;
    public Achieve PostAchieve;
    public AchieveType AchieveType;

    /// <summary>
    /// 生成后
    /// </summary>
    public Text Tit, Lab, BtnLab;
    public Slider Slider;
    public Image Image;
    public Button Button;
    public Transform AchieveItem;

    public Achieve(XmlAttributeCollection attribute) {
        // Attributes are read by position, not by name, so the XML column order must match these
        // indexes exactly.
        Icon_ = attribute[11].Value;
        Delete = attribute[7].Value.BoolParse();
        // A Parent of -1, the default passed to IntParse, marks an achievement that follows no
        // other.
        Parent = attribute[6].Value.IntParse(-1);
        AchieveType = TypeParse(attribute[4].Value);
        ID_ = int.Parse(attribute[0].Value);
        // The XML index is one-based, and subtracting 1 gives the zero-based sibling position used
        // in Regist, so 1 becomes 0.
        Index = int.Parse(attribute[1].Value) - 1;
        TargetValue = double.Parse(attribute[5].Value);
        Person = attribute[10].Value.FloatParse();
        CoinPerson = attribute[9].Value.FloatParse();
        DiamondOnce = attribute[8].Value.FloatParse();
        ManaAchieve.AchieveDic.Add(ID_, this);
        // The parent must already be in AchieveDic, so parents have to be constructed before their
        // successors or the indexer throws KeyNotFoundException. A parent holds a single
        // PostAchieve, so a later child naming the same Parent replaces an earlier one.
        if (Parent != -1) ManaAchieve.AchieveDic[Parent].PostAchieve = this;
    }

    public string ID { get { return "Achieve" + ID_; } }
    public string Desc { get { return Language.GetStr("AchieveDesc", ID); } }
    public string Name { get { return Language.GetStr("AchieveName", ID); } }
    public Sprite Icon { get { return ManaReso.LoadSprite(Icon_, Folder.UI); } }
    /// <summary>
    /// 更新游戏数值的事件
    /// </summary>
    public double CurrentValue {
        get { return CurrentValue_; }
        set {
            CurrentValue_ = value;
            // Progress fraction: for example, 30 against a target of 100 gives 0.3. Slider is
            // assigned in Regist, so this setter relies on Regist having run first.
            Slider.value = (float)(CurrentValue_ / TargetValue); // Process
            // Reaching or passing the target counts as complete, so both 100 and 120 against a
            // target of 100 call ToComplete.
            if (CurrentValue_ >= TargetValue) {
                ToComplete();
            } else {
                ToProcess(CurrentValue_);
            }
        }
    }

    #region OperMethod
    /// <summary>
    /// 添加和连接事件
    /// </summary>
    public void Regist() {
        // 获取成就条目
        AchieveItem = ManaReso.GetAchieveItem();
        // 字典
        Dictionary<string, Transform> DIC = new Dictionary<string, Transform>();
        Auxiliary.CompileDic(AchieveItem, DIC);
        // 项目
        Tit = DIC["Tit"].GetComponent<Text>();
        Lab = DIC["Lab"].GetComponent<Text>();
        Slider = DIC["Slider"].GetComponent<Slider>();
        Image = DIC["Icon"].GetComponent<Image>();
        Button = DIC["Btn"].GetComponent<Button>();
        BtnLab = DIC["BtnLab"].GetComponent<Text>();
        // 该组件写入信息
        Lab.text = GetDescription(Desc, TargetValue);
        Image.sprite = Icon;
        AchieveItem.SetSiblingIndex(Index); // 排序
        // Clearing first leaves GetAward as the only click handler, even if the item already
        // carried listeners.
        Button.onClick.RemoveAllListeners();
        Button.onClick.AddListener(GetAward);
        ManaLan.Add(Tit, new object[] { new LanStr("AchieveName", ID) });
        // Lock stays true until GetAward runs, and a Regist after that shows the item as claimed
        // through ToFinish instead of tracking progress.
        if (Lock) { // 解锁中
            UpdateStatus();
            ManaAchieve.DeleDic.Add(AchieveType, new UnityAction<double>(UpdateStatus));
        } else { // 已领取
            ToFinish();
        }
    }

    /// <summary>
    /// 奖励领取
    /// </summary>
    public void GetAward() {
        // Clearing Lock means any later Regist of this achievement goes straight to ToFinish.
        Lock = false;
        Complete = false;
        ManaAchieve.UpdateHint();
        // 奖励
        ManaCenter.Diamond += DiamondOnce;
        ManaCenter.SkillPerson += Person;
        ManaCenter.SkillCoinPerson += CoinPerson;
        ManaAudio.PlayClip(Clip.CurrentClip);

        // This removal comes before PostAchieve.Regist below, which adds its own entry to DeleDic
        // under the same AchieveType key.
        ManaAchieve.DeleDic.Remove(AchieveType); // 移除该成就的事件
                                                 // 未连接成就项目，死亡销毁
        if (Delete) { // 移除成就条目
            ManaReso.Save(AchieveItem, false);
            AchieveItem = null;
            if (PostAchieve != null) PostAchieve.Regist(); // 获取连接成就回路
        } else {
            ToFinish(); // 完结
        }
    }
    #endregion

    #region LogicMethod
    /// <summary>
    /// 外部 统计更新
    /// </summary>
    public void UpdateStatus() { // 轮询
        // Reads the live counter that matches AchieveType and pushes it through the CurrentValue
        // setter; for example, GardenLevel reads ManaCenter.Level.
        if (AchieveType == AchieveType.TotalPerson) {
            UpdateStatus(ManaCenter.TotalPerson);
        } else if (AchieveType == AchieveType.ElfLevel) {
            UpdateStatus(ManaCenter.ElfLevel);
        } else if (AchieveType == AchieveType.GardenLevel) {
            UpdateStatus(ManaCenter.Level);
        } else if (AchieveType == AchieveType.AdAmt) {
            UpdateStatus(ManaCenter.AdAmt);
        } else if (AchieveType == AchieveType.SkillAmt) {
            UpdateStatus(ManaCenter.SkillAmt);
        } else if (AchieveType == AchieveType.SignAmt) {
            UpdateStatus(ManaCenter.SignAmt);
        } else if (AchieveType == AchieveType.ShareAmt) {
            UpdateStatus(ManaCenter.ShareAmt);
        } else if (AchieveType == AchieveType.FlowerAmt) {
            UpdateStatus(ManaGarden.MyFlower);
        } else if (AchieveType == AchieveType.MiniGameAmt) {
            UpdateStatus(ManaCenter.MiniGameAmt);
        } else if (AchieveType == AchieveType.TotalCoin) {
            UpdateStatus(ManaCenter.TotalCoin);
        } else if (AchieveType == AchieveType.FlowerCoin) {
            UpdateStatus(ManaCenter.FlowerCoin);
        } else if (AchieveType == AchieveType.CurrentCoin) {
            UpdateStatus(ManaCenter.Coin);
        } else {
            // An AchieveType without a counter in this chain throws.
            throw new Exception();
        }
    }
    /// <summary>
    /// 外部 统计更新
    /// </summary>
    public void UpdateStatus(double value) { CurrentValue = value; }
    #endregion

    #region ResMethod
    /// <summary>
    /// 完成
    /// </summary>
    public void ToFinish() {
        // In the claimed state the bar is full and the button is disabled. Complete is cleared so
        // that a later ToComplete would rebuild the label.
        Slider.value = 1;
        Complete = false;
        Button.interactable = false;
        Button.image.material = null;
        ManaLan.Add(BtnLab, new object[] { new LanStr("Object", "AchieveItem_BtnLab2") });
    }

    /// <summary>
    /// 未完成
    /// </summary>
    /// <param name="value"></param>
    public void ToProcess(double value) {
        Complete = false;
        Button.interactable = false;
        // The gray material marks the button as not yet claimable, and ToComplete and ToFinish set
        // the material back to null.
        Button.image.material = Shortcut.GrayMat;
        // 描述
        List<object> desc = new List<object>();
        desc.Add(new LanStr("Object", "AchieveItem_BtnLab0"));
        desc.Add("\n");
        // Each reward appears only when it differs from 0 by more than the float Equal tolerance
        // of 0.0005. For example, DiamondOnce 5, CoinPerson 0 and Person 2 give the label, a line
        // break, the diamond part ending in "5 ", then the Person text, "+" and "2 ".
        if (!DiamondOnce.Equal(0)) desc.Add("<(钻石)>" + DiamondOnce.ToString("0") + " ");
        if (!CoinPerson.Equal(0)) { desc.Add(new LanStr("Common", "CoinPerson")); desc.Add("+"); desc.Add(CoinPerson.ToString("0") + " "); }
        if (!Person.Equal(0)) { desc.Add(new LanStr("Common", "Person")); desc.Add("+"); desc.Add(Person.ToString("0") + " "); }
        ManaLan.Add(BtnLab, desc.ToArray());
    }

    /// <summary>
    /// 完成时
    /// </summary>
    public void ToComplete() {
        // This guard stops repeated UpdateHint calls and label rebuilds while later values stay at
        // or above the target.
        if (Complete) return;
        Complete = true;
        Button.interactable = true;
        Button.image.material = null;

        ManaAchieve.UpdateHint();
        // 描述
        List<object> desc = new List<object>();
        // Builds the same reward list as ToProcess, but headed by the AchieveItem_BtnLab1 text.
        desc.Add(new LanStr("Object", "AchieveItem_BtnLab1"));
        desc.Add("\n");
        if (!DiamondOnce.Equal(0)) desc.Add("<(钻石)>" + DiamondOnce.ToString("0") + " ");
        if (!CoinPerson.Equal(0)) { desc.Add(new LanStr("Common", "CoinPerson")); desc.Add("+"); desc.Add(CoinPerson.ToString("0") + " "); }
        if (!Person.Equal(0)) { desc.Add(new LanStr("Common", "Person")); desc.Add("+"); desc.Add(Person.ToString("0") + " "); }
        ManaLan.Add(BtnLab, desc.ToArray());
    }
    #endregion

    public AchieveType TypeParse(string str) {
        // int.Parse throws on non-numeric text, and codes outside 1 to 12 throw at the end.
        int index = int.Parse(str);
        if (index == 1) return AchieveType.GardenLevel;
        if (index == 2) return AchieveType.CurrentCoin;
        if (index == 3) return AchieveType.TotalCoin;
        if (index == 4) return AchieveType.ElfLevel;
        if (index == 5) return AchieveType.FlowerAmt;
        if (index == 6) return AchieveType.TotalPerson;
        if (index == 7) return AchieveType.SkillAmt;
        if (index == 8) return AchieveType.AdAmt;
        if (index == 9) return AchieveType.SignAmt;
        if (index == 10) return AchieveType.ShareAmt;
        if (index == 11) return AchieveType.MiniGameAmt;
        if (index == 12) return AchieveType.FlowerCoin;
        throw new Exception();
    }

    /// <summary>
    /// 装载描述
    /// </summary>
    /// <param name="desc"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string GetDescription(string desc, double value) {
        // Fills the [&value&] placeholder with the value formatted as a whole number; for example,
        // 1500.4 gives "1500".
        return desc.Replace("[&value&]", value.ToString("0"));
    }
}
