/*
 * Runs the garden screen: a grid of nine-slot pages, the flowers planted in those slots, and three
 * timers that attach elves, spawn stars and flag award flowers. All state is static and shared
 * with the rest of the game. Instantiate builds the first two pages and reads the flower config;
 * RegistValueA then opens one slot, marks saved flowers unlocked and replants saved flowers.
 * Reload tears this down and runs the same setup again. Counter properties push their new values
 * straight to UI labels.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class ManaGarden : Regist
{
    #region 花园

    public static bool MiniLock = true;
    /// <summary>
    /// Count of unlocked slots; change it through Slot so the collection label stays current.
    /// </summary>
    public static int Slot_;
    public static List<Slot> SlotList = new List<Slot>();
    public static List<Slot> PlantList = new List<Slot>();
    public static List<Star> StarList = new List<Star>();
    public static List<ObjType> ElfList = new List<ObjType>();
    public static List<Transform> PageList = new List<Transform>();
    public static Dictionary<int, FlowerInfo> FlowerInfoDic = new Dictionary<int, FlowerInfo>();

    private static int MyFlower_, MyFlowerSpec_, MyFlowerRegu_;
    private static int TotalFlowerSpec_, TotalFlowerRegu_;
    public static int TotalFlower;
    public static float MinStarTime, MaxStarTime;
    public static float ElfTimer, StarTimer, AwardTimer;
    public static FlowerInfo SeleInfo;
    public static ManaGarden Instance;

    public static int Slot
    {
        get { return Slot_; }
        // Writes "unlocked/capacity", for example "3/18" with two pages.
        set { Slot_ = value; ManaReso.SetText("G_CollectLab2", string.Format("{0}/{1}", Slot_, Page * 9)); }
    }

    public static int Page
    {
        get { return PageList.Count; }
    }

    public static int MyFlower
    {
        get { return MyFlower_; }
        set
        {
            MyFlower_ = value;
            // Every change is reported to achievements and both flower labels.
            ManaAchieve.UpdateStatus(AchieveType.FlowerAmt, MyFlower_);
            ManaReso.SetText("F_FlowerLab", string.Format("{0}", MyFlower));
            ManaReso.SetText("G_CollectLab1", string.Format("{0}/{1}", MyFlower, TotalFlower));
        }
    }

    public static int MyFlowerSpec
    {
        get { return MyFlowerSpec_; }
        // The special and regular setters both recompute MyFlower, so its setter and label refresh
        // run each time.
        set { MyFlowerSpec_ = value; MyFlower = MyFlowerSpec_ + MyFlowerRegu_; }
    }

    public static int MyFlowerRegu
    {
        get { return MyFlowerRegu_; }
        set { MyFlowerRegu_ = value; MyFlower = MyFlowerSpec_ + MyFlowerRegu_; }
    }

    public static int TotalFlowerSpec
    {
        get { return TotalFlowerSpec_; }
        // TotalFlower is a plain field, so changing it redraws no label until MyFlower is set
        // again.
        set { TotalFlowerSpec_ = value; TotalFlower = TotalFlowerSpec_ + TotalFlowerRegu_; }
    }

    public static int TotalFlowerRegu
    {
        get { return TotalFlowerRegu_; }
        set { TotalFlowerRegu_ = value; TotalFlower = TotalFlowerSpec_ + TotalFlowerRegu_; }
    }

    public void FixedUpdate()
    {
        // All garden timers stop while the tutorial flag is set.
        if (ManaTutorial.TutorialA) { return; }
        ElfThread();
        StarThread();
        AwardThread();
    }

    public void ElfThread()
    {
        ElfTimer -= Time.fixedDeltaTime;
        if (ElfTimer < 0)
        {
            // Every 5 to 30 seconds, one random elf is attached to one random planted flower,
            // provided both lists are non-empty.
            ElfTimer = Random.Range(5f, 30f);
            if (ElfList.Count > 0 && PlantList.Count > 0)
            {
                PlantList.Random().Flower.GetElf(ElfList.Random(), -0.75f, 0.75f, 0, 0.75f);
            }
        }
    }

    public void StarThread()
    {
        // Stars spawn only while this MiniLock is set, ManaCenter.MiniLock is clear and no visit
        // is in progress.
        if (MiniLock && !ManaCenter.MiniLock && !ManaVisit.InVisit)
        {
            StarTimer -= Time.fixedDeltaTime;
            if (StarTimer < 0)
            {
                // The next interval is uniform between MinStarTime and MaxStarTime.
                StarTimer = Mathf.Lerp(MinStarTime, MaxStarTime, Random.Range(0f, 1f));
                StarList.Add(ManaReso.GetStar());
            }
        }
    }

    public void AwardThread()
    {
        if (MiniLock)
        {
            AwardTimer -= Time.fixedDeltaTime;
            if (AwardTimer <= 0)
            {
                // Every 5 to 15 seconds, one planted flower that has no award yet is picked at
                // random and flagged.
                AwardTimer = Random.Range(5f, 15f);
                List<Flower> list = new List<Flower>();
                for (int i = 0; i < PlantList.Count; i++)
                {
                    if (!PlantList[i].Flower.Award) { list.Add(PlantList[i].Flower); }
                }
                if (list.Count > 0) { list.Random().Award = true; }
            }
        }
    }

    public static void Reload()
    {
        for (int i = 0; i < PageList.Count; i++)
        {
            ManaReso.Save(PageList[i]);
        }
        RetriveFlowerAll();
        for (int i = 0; i < SlotList.Count; i++)
        {
            SlotList[i].Lock = false;
            SlotList[i].Available = false;
            GameObject.DestroyImmediate(SlotList[i]);
        }
        foreach (KeyValuePair<int, FlowerInfo> kv in FlowerInfoDic)
        {
            kv.Value.Unlock = false;
        }
        // Page still counts the old pages here, so the label is only correct after UnlockSlot in
        // RegistValueA sets Slot again.
        Slot = 0; MyFlowerSpec = 0; MyFlowerRegu = 0;
        ElfList = new List<ObjType>();
        SlotList = new List<Slot>();
        PageList = new List<Transform>();
        PlantList = new List<Slot>();
        CreatePage();
        CreatePage();
        Instance.RegistValueA();
    }

    public override void Instantiate()
    {
        // Two pages, or 18 slots, exist before any slot is unlocked.
        ManaReso.Get("Garden", Folder.Discard, true, transform, true, ObjType.Garden).AddScript<Garden>();
        CreatePage();
        CreatePage();
        List<XmlAttributeCollection> list = ManaData.GetFlowerConfig();
        for (int i = 0; i < list.Count; i++)
        {
            FlowerInfo info = new FlowerInfo(list[i]);
            // Adding a duplicate ID to the dictionary throws.
            if (info.Special) { TotalFlowerSpec++; } else { TotalFlowerRegu++; }
            FlowerInfoDic.Add(info.ID_, info);
        }
    }

    public override void RegistValueA()
    {
        Instance = this;
        ElfTimer = Random.Range(5f, 30f);
        AwardTimer = Random.Range(5f, 15f);
        // Opens exactly one slot before replanting, so saved plants can rely on it.
        UnlockSlot();
        List<int> flowerInfoList = ManaData.GetFlowerList();
        for (int i = 0; i < flowerInfoList.Count; i++)
        {
            // A saved ID that is missing from the config throws KeyNotFoundException.
            FlowerInfoDic[flowerInfoList[i]].Unlock = true;
        }
        List<KV<int, int>> plantinfoList = ManaData.GetPlantList();
        for (int i = 0; i < plantinfoList.Count; i++)
        {
            ManaGarden.PlantFlower(plantinfoList[i].Key, plantinfoList[i].Value);
        }
    }

    public static void LockSlot()
    {
        for (int i = SlotList.Count - 1; i >= 0; i--)
        {
            if (SlotList[i].Lock)
            {
                Slot--;
                SlotList[i].Lock = false;
                SlotList[i].Available = false;
                return;
            }
        }
        throw new System.Exception();
    }

    public static void UnlockSlot()
    {
        // Opens the lowest-indexed closed slot; the method does nothing when every slot is open.
        for (int i = 0; i < SlotList.Count; i++)
        {
            if (!SlotList[i].Lock)
            {
                Slot++;
                SlotList[i].Lock = true;
                SlotList[i].Available = true;
                // When the seventh slot of a page opens and no spare page lies beyond the next, a
                // page is added. For example, Slot 7 gives 7/9 + 2 = 2 ≥ Page 2, so a third page
                // is created.
                if (Slot % 9 == 7 && (Slot / 9 + 2) >= Page) { CreatePage(); }
                // Reassigns Slot so the label picks up the new Page count.
                Slot = Slot;
                return;
            }
        }
    }

    public static void CreatePage()
    {
        Transform page = ManaReso.Get("Page", Folder.Scene, false, ManaReso.Get("GardenPage"), false, ObjType.Page);
        // Each page is offset 19.2 units from the last, so page 0 sits at x 0 and page 1 at x
        // 19.2. The stored scroll position is the negated offset.
        float sx = Page * 19.2f;
        page.SetLX(sx);
        Vector3 position = ManaReso.Get("GardenPage").position;
        position.x = -sx;
        Garden.PagePos.Add(position);
        for (int i = 0; i < 9; i++)
        {
            Slot slot = page.GetChild(i).GetComponent<Slot>();
            if (slot == null) { slot = page.GetChild(i).AddScript<Slot>(); }
            // Slot indices run across all pages; the second page holds 9 through 17.
            slot.Index = SlotList.Count;
            SlotList.Add(slot);
        }
        PageList.Add(page);
    }

    public static void ShowFlowerCard(FlowerInfo flowerInfo)
    {
        // SeleInfo is what RetriveFlower acts on.
        SeleInfo = flowerInfo;
        ManaReso.Get("H_FlowerCard").TweenForCG();
        ManaReso.SetText("H_Lab", flowerInfo.Name);
        Image iconI = ManaReso.Get<Image>("H_Icon2");
        iconI.sprite = flowerInfo.Icon;
        iconI.Resize(true, 0.65f, 0.65f);
    }

    public static void RetriveFlower()
    {
        SeleInfo.Slot.Retrieve();
    }

    public static void RetriveFlowerAll()
    {
        for (int i = 0; i < PlantList.Count; i++)
        {
            // Stepping i back keeps reading index 0, so the loop ends once PlantList.Count reaches
            // zero.
            PlantList[i--].Retrieve();
        }
    }

    public static void PlantFlower(int id, int index)
    {
        Slot slot = SlotList[index];
        FlowerInfo flowerInfo = FlowerInfoDic[id];
        slot.Plant(flowerInfo, false);
    }

    public static void PlantFlower(FlowerInfo flowerInfo)
    {
        // A flower that is already planted opens its card instead of being planted again.
        if (flowerInfo.Plant)
        {
            ManaAudio.PlayClip(Clip.BtnClip);
            ShowFlowerCard(flowerInfo);
        }
        else
        {
            Slot seleSlot = null;
            for (int i = 0; i < SlotList.Count; i++)
            {
                // Planting picks the first available slot in index order.
                if (SlotList[i].Available) { seleSlot = SlotList[i]; break; }
            }
            if (seleSlot == null) { Bubble.Show(null, Language.GetStr("Common", "NoValidSlot"), null); }
            else { seleSlot.Plant(flowerInfo, true); ManaAudio.PlayClip(Clip.FlowerClip); }
        }
    }

    #endregion
}
