/*
 * Runs visits to another player's garden through static state. Initialize reads the visit config
 * and sets up the countdown; GetArchive gets an archive string, made by WriteArchive or fetched
 * from ManaServer, and Enter rebuilds the garden from it. On first entry Enter snapshots the home
 * stars, decorations, elves and plants, which Exit uses with saved data to rebuild home.
 * DataReverse and DataRecover swap the home plant list in and out during a visit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;

public class ManaVisit {

    /// <summary>
    /// Backing field; assign through Cost so the C_CostLab label stays in sync.
    /// </summary>
    public static int Cost_;
    public static int CoolTime;
    public static float FancyRate;
    public static float AwardRate;
    public static float CreateRate;
    public static string CostFml;
    public static string AwardMinFml;
    public static string AwardMaxFml;
    public static bool InVisit;
    public static bool Complete;
    public static bool LoadComplete;
    public static bool TweenComplete;
    public static string XmlStr;
    public static int Slot;
    public static int Level;
    public static int PageAmt;
    public static string Player;
    public static XmlNode Node;
    public static XmlDocument Document;
    public static bool OriginBird;
    public static bool OriginTree;
    public static bool OriginRainbow;
    public static List<Slot> VisitPlantList;
    public static List<Slot> OriginPlantList;
    public static List<ObjType> OriginElfList;

    public static int Cost {
        get {
            return Cost_;
        }
        set {
            Cost_ = value;
            ManaReso.Get<Text>("C_CostLab").text="<(金币)>"+Cost;
        }
    }

    /// <summary>
    /// Reads the visit config by attribute position: 1 award rate, 2 and 3 award bounds, 4 cool
    /// time, 5 cost formula, 6 create rate, 7 fancy rate.
    /// </summary>
    public static void Initialize() {
        XmlAttributeCollection attribute=ManaData.GetVisitConfig();
        CostFml=attribute[5].Value;
        // The cost formula gets the player level as "l" and is rounded down.
        Cost=Mathf.FloorToInt((float)Auxiliary.FmlParse(CostFml,
            "l",ManaCenter.Level.ToString()
        ));
        AwardMinFml=attribute[2].Value;
        AwardMaxFml=attribute[3].Value;
        CoolTime=int.Parse(attribute[4].Value);
        FancyRate=float.Parse(attribute[7].Value);
        AwardRate=float.Parse(attribute[1].Value);
        CreateRate=float.Parse(attribute[6].Value);
        // A cool time of 0 skips the countdown animation but still marks the class complete.
        if(CoolTime!=0) {

            Text countLab=ManaReso.Get<Text>("C_VisitLab");

            List<float> time=new List<float>();
            List<float> tweenTime=new List<float>();
            List<VecPair> posArray=new List<VecPair>();
            List<UnityAction> submitAction=new List<UnityAction>();

            Vector3 scale0=new Vector3(0.75f,0.75f,0.75f);
            Vector3 scale1=new Vector3(0.4f,0.4f,0.4f);
            Vector3 scale2=new Vector3(0.0f,0.0f,0.0f);

            // Step delays alternate 0.5 and 0 with one fewer entry than the tweens; for CoolTime 3
            // they are 0.5, 0, 0.5, 0, 0.5.
            for(int i=0;i<CoolTime-1;i++) {
                time.Add(0.5f);
                time.Add(0f);
            }
            time.Add(0.5f);

            // Each count becomes two 0.25 s scale steps, 0.75 to 0.4 then 0.4 to 0, and only the
            // first step of each pair has an action.
            for(int i=0;i<CoolTime;i++) {
                tweenTime.Add(0.25f);
                tweenTime.Add(0.25f);
                posArray.Add(new VecPair(scale0,scale1));
                posArray.Add(new VecPair(scale1,scale2));
                // The copy gives each closure its own index, since the loop variable is shared;
                // with CoolTime 3 the label shows 3, 2, then 1.
                int tempInt=i;
                submitAction.Add(()=>{
                    countLab.text=(CoolTime-tempInt).ToString();
                    ManaAudio.PlayClip(Clip.BtnClip);
                });
                submitAction.Add(null);
            }

            TweenRoot animRoot=ExtensionAnim.CreateStreamScale(ManaReso.Get("C_VisitLab"),
                time,tweenTime,posArray,true,false,Curve.EaseOutQuad,false,submitAction,null);
            animRoot.OnForwardFinish+=()=>{
                ManaAudio.PlayClip(Clip.BubbleClip);
            };
        }
        // Complete lets UpdateCost recompute the cost from here on.
        Complete=true;
    }

    /// <summary>
    /// Leaves a visit and rebuilds the home garden with the same steps as Enter, but with the home
    /// slot count, saved plant data and the snapshots from first entry.
    /// </summary>
    public static void Exit() {
        
        ExtensionAnim.TweenForCG(ManaReso.Get("I_BlackMask"));

        ManaReso.SetActive("C_Visit",true);
        ManaReso.SetActive("C_Coin",true);
        ManaReso.SetActive("C_Group1",true);
        ManaReso.SetActive("C_Group2",true);

        ManaReso.SetActive("C_Return",false);
        ManaReso.SetActive("C_Garden",false);
        ManaGarden.MiniLock=true;

        // Current flowers and pages are returned and the lists replaced before new pages are
        // created.
        ManaGarden.RetriveFlowerAll();

        for(int i=0;i<ManaGarden.PageList.Count;i++) {
            ManaReso.Save(ManaGarden.PageList[i]);
        }

        ManaGarden.PageList=new List<Transform>();

        Garden.CurPage=0;

        ManaGarden.SlotList=new List<Slot>();
        ManaGarden.PageList=new List<Transform>();
        
        Garden.ResetPage();

        // Integer division: 10 slots give 10/7+2 = 3 pages.
        for(int i=0;i<ManaGarden.Slot/7+2;i++) {
            ManaGarden.CreatePage();
        }

        // Indexes below the slot count get Lock and Available true; every later slot gets both
        // false.
        for(int i=0;i<ManaGarden.SlotList.Count;i++) {
            if(i<ManaGarden.Slot) {
                ManaGarden.SlotList[i].Lock=true;
                ManaGarden.SlotList[i].Available=true;
            } else {
                ManaGarden.SlotList[i].Lock=false;
                ManaGarden.SlotList[i].Available=false;
            }
        }

        // The null argument, where Enter passes the visited Node, selects the plant data restored
        // here.
        List<KV<int,int>> plantList=ManaData.GetPlantList(null);

        for(int i=0;i<plantList.Count;i++) {

            ManaGarden.PlantFlower(plantList[i].Key,plantList[i].Value);
        }

        // Visibility recorded on first entry decides whether each decoration tweens to its
        // destination or its origin.
        if(OriginBird) {
            ExtensionAnim.GetTweenSr(ManaReso.Get("Bird0")).InDestination=true;
        } else {
            ExtensionAnim.GetTweenSr(ManaReso.Get("Bird0")).InOrigin=true;
        }

        if(OriginTree) {
            ExtensionAnim.GetTweenSr(ManaReso.Get("Tree1")).InDestination=true;
            ExtensionAnim.GetTweenSr(ManaReso.Get("Tree2")).InDestination=true;
        } else {
            ExtensionAnim.GetTweenSr(ManaReso.Get("Tree1")).InOrigin=true;
            ExtensionAnim.GetTweenSr(ManaReso.Get("Tree2")).InOrigin=true;
        }

        if(OriginRainbow) {
            ExtensionAnim.GetTweenSr(ManaReso.Get("Rainbow")).InDestination=true;
        } else {
            ExtensionAnim.GetTweenSr(ManaReso.Get("Rainbow")).InOrigin=true;
        }

        // The visitor model is saved and its "Player" key removed from TraDic before
        // GetPlayer(null) builds a replacement, after which Garden re-reads the player and its
        // Pos1 and Pos2 positions.
        ManaReso.Save(ManaPlayer.Player);
        ManaReso.TraDic.Remove("Player");
        ManaPlayer.Instance.GetPlayer(null);

        Garden.PlayerPos=new List<Vector3>();
        Garden.Player=ManaReso.Get("Player");
        Garden.PlayerPos.Add(ManaPlayer.Player.ChildDic["Pos1"].position);
        Garden.PlayerPos.Add(ManaPlayer.Player.ChildDic["Pos2"].position);

        // A copy, so later edits to the garden list leave the snapshot intact.
        ManaGarden.ElfList=new List<ObjType>(OriginElfList);
        InVisit=false;
    }

    /// <summary>
    /// Builds a visit from XmlStr, but returns at once until both LoadComplete and TweenComplete
    /// are true.
    /// </summary>
    public static void Enter() {
        if(!LoadComplete||!TweenComplete)
            return;
        ExtensionAnim.TweenForCG(ManaReso.Get("I_BlackMask"));
        Document=new XmlDocument();
        Document.LoadXml(XmlStr);
        Node=Document.SelectSingleNode("PlayerConfig");

        // The first attribute of the Player node names the model GetPlayer loads further down.
        Player=Node.SelectSingleNode("Player").Attributes[0].Value;
        ManaReso.SetActive("C_Coin",false);
        ManaReso.SetActive("C_Group1",false);
        ManaReso.SetActive("C_Group2",false);
        ManaReso.SetActive("C_Garden",true);
        // The InVisit checks let one visit follow another: stars, decorations, elves and plants
        // are captured only when coming from the home garden.
        if(!InVisit) {
            for(int i=0;i<ManaGarden.StarList.Count;i++) {
                ManaReso.Save(ManaGarden.StarList[i]);
            }
            ManaGarden.StarList=new List<Star>();
        }
        ManaReso.SetActive("C_Return",true);
        ManaGarden.MiniLock=false;

        if(!InVisit) {
            if(ManaReso.Get("Bird0").gameObject.activeSelf) {
                OriginBird=true;
            }
            if(ManaReso.Get("Tree1").gameObject.activeSelf) {
                OriginTree=true;
            }
            if(ManaReso.Get("Rainbow").gameObject.activeSelf) {
                OriginRainbow=true;
            }
        }
            
        ManaReso.SetActive("Bird0",false);
        ManaReso.SetActive("Tree1",false);
        ManaReso.SetActive("Tree2",false);
        ManaReso.SetActive("Rainbow",false);
        // One slot is free and each unlocked Ability6 to Ability14 adds another, so with Ability6
        // and Ability9 unlocked Slot is 3.
        Slot=1;
        if(!InVisit) {
            OriginElfList=new List<ObjType>(ManaGarden.ElfList);
        }
        ManaGarden.ElfList=new List<ObjType>();

        List<XmlAttributeCollection> skillList=ManaData.GetSkillList(Node);
        for(int i=0;i<skillList.Count;i++) {
            // Only skill entries whose first attribute contains "Ability" matter; attribute 3
            // holds the level.
            if(!skillList[i][0].Value.Contains("Ability"))
                continue;
            // Ability1 is read even at level 0 and sets the garden level label.
            if(skillList[i][0].Value=="Ability1") {
                Level=int.Parse(skillList[i][3].Value);
                ManaReso.SetText("C_GardenLab",Language.GetStr("UI","C_GardenLab")+Level);
            } else {
                // Any other ability at level 0 is treated as locked and skipped.
                if(int.Parse(skillList[i][3].Value)==0)
                    continue;
                if(skillList[i][0].Value=="Ability2") {
                    ExtensionAnim.GetTweenSr(ManaReso.Get("Rainbow")).InDestination=true;
                } else if(skillList[i][0].Value=="Ability3") {
                    ExtensionAnim.GetTweenSr(ManaReso.Get("Tree1")).InDestination=true;
                    ExtensionAnim.GetTweenSr(ManaReso.Get("Tree2")).InDestination=true;
                } else if(skillList[i][0].Value=="Ability4") {
                    ExtensionAnim.GetTweenSr(ManaReso.Get("Bird0")).InDestination=true;
                } else if(skillList[i][0].Value=="Ability5") {
                    // Ability5 adds a yellow bee but no slot.
                    ManaGarden.ElfList.Add(ObjType.BeeYellow);
                } else if(skillList[i][0].Value=="Ability6") {
                    Slot++;
                    ManaGarden.ElfList.Add(ObjType.BeePurple);
                } else if(skillList[i][0].Value=="Ability7") {
                    Slot++;
                    ManaGarden.ElfList.Add(ObjType.BeeBlue);
                } else if(skillList[i][0].Value=="Ability8") {
                    Slot++;
                    ManaGarden.ElfList.Add(ObjType.BeeRed);
                } else if(skillList[i][0].Value=="Ability9") {
                    Slot++;
                    ManaGarden.ElfList.Add(ObjType.BeeWhite);
                } else if(skillList[i][0].Value=="Ability10") {
                    Slot++;
                    ManaGarden.ElfList.Add(ObjType.ButterflyYellow);
                } else if(skillList[i][0].Value=="Ability11") {
                    Slot++;
                    ManaGarden.ElfList.Add(ObjType.ButterflyPurple);
                } else if(skillList[i][0].Value=="Ability12") {
                    Slot++;
                    ManaGarden.ElfList.Add(ObjType.ButterflyBlue);
                } else if(skillList[i][0].Value=="Ability13") {
                    Slot++;
                    ManaGarden.ElfList.Add(ObjType.ButterflyRed);
                } else if(skillList[i][0].Value=="Ability14") {
                    Slot++;
                    ManaGarden.ElfList.Add(ObjType.ButterflyWhite);
                }
            }
        }

        if(!InVisit) {
            // The home plant list is copied for DataReverse and saved before the garden is
            // cleared.
            OriginPlantList=new List<Slot>(ManaGarden.PlantList);
            ManaData.SavePlantList();
        }
        ManaGarden.RetriveFlowerAll();
        for(int i=0;i<ManaGarden.PageList.Count;i++) {
            ManaReso.Save(ManaGarden.PageList[i]);
        }
        ManaGarden.PageList=new List<Transform>();

        Garden.CurPage=0;

        ManaGarden.SlotList=new List<Slot>();
        ManaGarden.PageList=new List<Transform>();
        
        Garden.ResetPage();

        // Same page rule as Exit, with the slot count from the visited skills.
        for(int i=0;i<Slot/7+2;i++) {
            ManaGarden.CreatePage();
        }

        for(int i=0;i<ManaGarden.SlotList.Count;i++) {
            if(i<Slot) {
                ManaGarden.SlotList[i].Lock=true;
                ManaGarden.SlotList[i].Available=true;
            } else {
                ManaGarden.SlotList[i].Lock=false;
                ManaGarden.SlotList[i].Available=false;
            }
        }

        List<KV<int,int>> plantList=ManaData.GetPlantList(Node);
        for(int i=0;i<plantList.Count;i++) {
            
            ManaGarden.PlantFlower(plantList[i].Key,plantList[i].Value);
        }

        ManaReso.Save(ManaPlayer.Player);
        ManaReso.TraDic.Remove("Player");
        ManaPlayer.Instance.GetPlayer(Player);

        Garden.PlayerPos=new List<Vector3>();
        Garden.Player=ManaReso.Get("Player");
        Garden.PlayerPos.Add(ManaPlayer.Player.ChildDic["Pos1"].position);
        Garden.PlayerPos.Add(ManaPlayer.Player.ChildDic["Pos2"].position);

        // During the C tutorial an award is forced and the tutorial ends; otherwise it happens
        // with chance AwardRate, and since the range includes 1, a rate of 1 always awards.
        if(ManaTutorial.TutorialC||UnityEngine.Random.Range(0f,1f)<=AwardRate) {
            if(ManaTutorial.TutorialC) {
                ManaTutorial.EndC();
            }
            if(ManaGarden.PlantList.Count>0) {
                ManaGarden.PlantList.Random().Flower.Award=true;
            }
        }
        InVisit=true;
    }

    /// <summary>
    /// Recomputes the cost from the current level, only after Initialize has set Complete.
    /// </summary>
    public static void UpdateCost() {
        if(Complete) {
            Cost=Mathf.FloorToInt((float)Auxiliary.FmlParse(CostFml,
                "l",ManaCenter.Level.ToString()
            ));
        }
    }

    /// <summary>
    /// During a visit, puts the home plant list into ManaGarden.PlantList and keeps the visited
    /// one; DataRecover swaps it back. Outside a visit both do nothing.
    /// </summary>
    public static void DataReverse() {
        if(InVisit) {
            VisitPlantList=new List<Slot>(ManaGarden.PlantList);
            ManaGarden.PlantList=OriginPlantList;
        }
    }

    public static void DataRecover() {
        if(InVisit) {
            ManaGarden.PlantList=VisitPlantList;
        }
    }

    /// <summary>
    /// With chance CreateRate the archive is generated, otherwise a random one is fetched; both
    /// paths set LoadComplete and call Enter, which still waits for TweenComplete.
    /// </summary>
    public static void GetArchive() {

        if(UnityEngine.Random.Range(0f,1f)<=CreateRate) {
            LoadComplete=true;
            XmlStr=WriteArchive();
            Enter();
        } else {
            ManaServer.RandomLoad((jsonData)=>{
                LoadComplete=true;
                // A response without an "l" entry falls back to a generated archive.
                if(jsonData.Inst_Object.ContainsKey("l")) {
                    XmlStr=(jsonData["l"]).ToString();
                } else {
                    LoadComplete=true;
                    XmlStr=WriteArchive();
                }
                Enter();
            });
        }
    }

    /// <summary>
    /// Builds a fake archive from a copy of the local PlayerDoc: a random level, abilities set from
    /// it, a plant string and a random player model.
    /// </summary>
    public static string WriteArchive() {
        
        XmlDocument document=new XmlDocument();
        // Reparsing the OuterXml gives a separate document, so the edits below leave PlayerDoc
        // unchanged.
        document.LoadXml(ManaData.PlayerDoc.OuterXml);

        bool fancy;
        if(UnityEngine.Random.Range(0f,1f)<FancyRate) {
            fancy=true;
        } else {
            fancy=false;
        }

        int cnt=1;

        // Integer Random.Range excludes the max, so the level is 1 to 299.
        int level=UnityEngine.Random.Range(1,300);

        XmlNodeList skillNodeList=document.SelectSingleNode("PlayerConfig").SelectSingleNode("SkillList").ChildNodes;
        for(int i=0;i<skillNodeList.Count;i++) {
            SkillType type=skillNodeList[i].Attributes[1].Value.ToEnum<SkillType>();
            // An ability whose UnlockLv is at most the level becomes "Upgrade" at that level;
            // others become "Lock" at 0, which Enter then skips.
            if(type==SkillType.Ability) {
                Ability ability=(Ability)ManaCenter.SkillDic[skillNodeList[i].Attributes[0].Value];
                int unlockLv=ability.UnlockLv;
                if(level>=unlockLv) {
                    // cnt starts at 1 and grows for each unlocked ability with ID_ 6 or more,
                    // matching how Enter counts Slot.
                    if(ability.ID_>=6) {
                        cnt++;
                    }
                    skillNodeList[i].Attributes[2].Value="Upgrade";
                    skillNodeList[i].Attributes[3].Value=level.ToString();
                } else {
                    skillNodeList[i].Attributes[2].Value="Lock";
                    skillNodeList[i].Attributes[3].Value="0";
                }
            }
        }

        List<int> idList=new List<int>();
        for(int i=2;i<28;i++) {
            idList.Add(i);
        }

        int id=0;
        string idString=string.Empty;
        // Each of cnt slots gets a plant always when fancy, otherwise with chance 0.65; ids stay
        // consecutive, so three hits give "1,0 2,1 3,2".
        for(int i=0;i<cnt;i++) {
            if(fancy||UnityEngine.Random.Range(0f,1f)>=0.35f) {
                idString+=string.Format("{0},{1} ",id+1,id);
                id++;
            }
        }
        // Drops the trailing space; with no hits the string stays empty.
        idString=idString.TrimEnd(new Char[1]{' '});

        document.SelectSingleNode("PlayerConfig").SelectSingleNode("PlantList").Attributes[0].Value=idString;

        float randomColor=UnityEngine.Random.Range(0f,1f);

        // Below 0.33 gives PlayerPink, below 0.66 PlayerBlond, anything else PlayerBrown.
        if(randomColor<0.33f) {
            document.SelectSingleNode("PlayerConfig").SelectSingleNode("Player").Attributes[0].Value="PlayerPink";
        } else if(randomColor<0.66f) {
            document.SelectSingleNode("PlayerConfig").SelectSingleNode("Player").Attributes[0].Value="PlayerBlond";
        } else {
            document.SelectSingleNode("PlayerConfig").SelectSingleNode("Player").Attributes[0].Value="PlayerBrown";
        }

        return document.OuterXml;
    }
} 
