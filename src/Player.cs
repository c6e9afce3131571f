/*
 * Builds a layered DragonBones character as a child of this object and swaps its clothing and face
 * parts at run time. One of BuildPink, BuildBlond or BuildBrown must run first. Each calls Build
 * to load the shared factory data and create the root armature, then fills every part slot with a
 * child armature from one numbered set and caches the components of those children. The Prev and
 * Next methods step a part's name through its list, rebuild that slot through ChangeClothes and
 * call ResetDepth so the layers keep their order. A click plays "newAnimation1", and the "start"
 * listener swaps the eye armature and sets AnimLock until "newAnimation" starts again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// Takes pointer clicks through IPointerClickHandler, and overrides RegistImmed from Regist.
/// </summary>
public class Player : Regist, IPointerClickHandler
{
    /// <summary>
    /// When true, PlayAnim does nothing. OnStart sets it as "newAnimation1" starts and clears it as
    /// "newAnimation" starts, so clicks cannot restart the click animation while it plays.
    /// </summary>
    public bool AnimLock = false;

    #region 换装

    /// <summary>
    /// Candidate armature names for each part. Build fills each list with three numbered entries,
    /// and Prev and Next find the current name here with IndexOf.
    /// </summary>
    private List<string> EyeList = new List<string>();
    private List<string> TopList = new List<string>();
    private List<string> ShoeList=new List<string>();
    private List<string> HeadList = new List<string>();
    private List<string> DressList=new List<string>();
    private List<string> MouthList = new List<string>();
    private List<string> HeadWearList = new List<string>();

    /// <summary>
    /// Name of the child armature now shown for each part; Shoe serves both shoe slots.
    /// </summary>
    private string Eye;
    private string Top;
    private string Shoe;
    private string Head;
    private string Dress;
    private string Mouth;
    private string RightShoe;
    private string HeadWear;
    /// <summary>
    /// Components of the child armatures now in each slot. They are read again after every rebuild
    /// so they point at the newly built children, and ResetDepth and ChangeClothes rely on them.
    /// </summary>
    public DragonBones.UnityArmatureComponent EyeUac;
    public DragonBones.UnityArmatureComponent TopUac;
    public DragonBones.UnityArmatureComponent HeadUac;
    public DragonBones.UnityArmatureComponent DressUac;
    public DragonBones.UnityArmatureComponent MouthUac;
    public DragonBones.UnityArmatureComponent LeftShoeUac;
    public DragonBones.UnityArmatureComponent RightShoeUac;
    public DragonBones.UnityArmatureComponent HeadWearUac;
    /// <summary>
    /// Root armature created by Build; its slots hold the part armatures.
    /// </summary>
    public DragonBones.UnityArmatureComponent UAC;


    #endregion
    /// <summary>
    /// Filled from this transform's children by Auxiliary.CompileDic during RegistImmed.
    /// </summary>
    public Dictionary<string, Transform> ChildDic = new Dictionary<string, Transform>();
    /// <summary>
    /// When the base call returns true, returns true at once and does nothing else. Otherwise it
    /// enables the component, fills ChildDic and returns false.
    /// </summary>
    public override bool RegistImmed()
    {
        if (base.RegistImmed())
            return true;
        enabled = true;
        Auxiliary.CompileDic(transform, ChildDic);
        return false;
    }

    /// <summary>
    /// Plays the named animation on the root armature unless AnimLock is set; UAC must already
    /// exist from Build.
    /// </summary>
    public void PlayAnim(string animName)
    {
        if (AnimLock)
            return;
        UAC.anim.Play(animName);
    }

    /// <summary>
    /// Sets enabled on each BoxCollider2D found by GetComponentsInChildren, which by default skips
    /// inactive objects; pass false to switch them off.
    /// </summary>
    public void SetAllCollider(bool enable = true)
    {
        BoxCollider2D[] boxCollider2D = GetComponentsInChildren<BoxCollider2D>();
        for (int i = 0; i < boxCollider2D.Length; i++)
            boxCollider2D[i].enabled = enable;
    }

    /// <summary>
    /// Any click on this object tries to play "newAnimation1"; PlayAnim drops the call while
    /// AnimLock is set.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) { PlayAnim("newAnimation1"); }

    #region 换装模块
    /// <summary>
    /// Creates the root armature and the part lists; the BuildX methods call it first and then
    /// dress the parts.
    /// </summary>
    public DragonBones.UnityArmatureComponent Build()
    {
        // ManaPlayer.Complete is read through the type, so the skeleton and texture atlas data go
        // into the shared factory once, before any armature is built from it.
        if (!ManaPlayer.Complete)
        {
            DragonBones.UnityFactory.factory.LoadDragonBonesData(ManaReso.Load<TextAsset>("stand_ske", Folder.Config));
            DragonBones.UnityFactory.factory.LoadDragonBonesData(ManaReso.Load<TextAsset>("Closet_ske", Folder.Config));
            DragonBones.UnityFactory.factory.LoadTextureAtlasData(ManaReso.Load<TextAsset>("stand_tex", Folder.Config), "stand_texture");
            DragonBones.UnityFactory.factory.LoadTextureAtlasData(ManaReso.Load<TextAsset>("Closet_tex", Folder.Config), "Closet_texture");
            ManaPlayer.Complete = true;
        }

        // Parented here with unit scale and zero local position so the character sits on this
        // object's origin.
        UAC = DragonBones.UnityFactory.factory.BuildArmatureComponent("Armature");
        UAC.transform.parent = transform;
        UAC.transform.localScale = new Vector3(1, 1, 1);
        UAC.transform.localPosition = Vector3.zero;

        UAC.anim.Play("newAnimation");
        // The lists get sets 1, 2 and 3 in that order, so an index is the set number minus one;
        // e.g. "眼睛3" is at index 2.
        EyeList.Add("眼睛1");
        TopList.Add("上衣1");
        ShoeList.Add("鞋子1");
        HeadList.Add("脑壳1");
        DressList.Add("裙子1");
        MouthList.Add("嘴巴1");
        HeadWearList.Add("头饰品1");

        EyeList.Add("眼睛2");
        TopList.Add("上衣2");
        ShoeList.Add("鞋子2");
        HeadList.Add("脑壳2");
        DressList.Add("裙子2");
        MouthList.Add("嘴巴2");
        HeadWearList.Add("头饰品2");

        EyeList.Add("眼睛3");
        TopList.Add("上衣3");
        ShoeList.Add("鞋子3");
        HeadList.Add("脑壳3");
        DressList.Add("裙子3");
        MouthList.Add("嘴巴3");
        HeadWearList.Add("头饰品3");
        // Set 1 by default; the BuildX methods overwrite these names right after Build returns.
        Eye = EyeList[0];
        Top = TopList[0];
        Shoe = ShoeList[0];
        Head = HeadList[0];
        Dress = DressList[0];
        Mouth = MouthList[0];
        HeadWear = HeadWearList[0];
        return UAC;
    }

    /// <summary>
    /// Dresses every part in set 3; BuildBlond and BuildBrown follow the same steps with sets 1 and
    /// 2.
    /// </summary>
    public DragonBones.UnityArmatureComponent BuildPink()
    {

        Build();
        Eye = "眼睛3";
        Top = "上衣3";
        Shoe = "鞋子3";
        Head = "脑壳3";
        Dress = "裙子3";
        Mouth = "嘴巴3";
        HeadWear = "头饰品3";

        // Assigning childArmature puts a newly built armature in the named slot, and its object
        // then appears under "Armature" with the name it was built from.
        UAC.armature.GetSlot("眼睛").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Eye);
        UAC.armature.GetSlot("上衣").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Top);
        UAC.armature.GetSlot("脑壳").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Head);
        UAC.armature.GetSlot("裙子").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Dress);
        UAC.armature.GetSlot("嘴巴").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Mouth);
        UAC.armature.GetSlot("鞋子左").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Shoe);
        UAC.armature.GetSlot("鞋子右").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Shoe);
        UAC.armature.GetSlot("头饰品").childArmature = DragonBones.UnityFactory.factory.BuildArmature(HeadWear);

        // These lookups must come after the slot assignments, because the child objects exist only
        // once those armatures are built.
        EyeUac = transform.FindChild("Armature/眼睛3").GetComponent<DragonBones.UnityArmatureComponent>();
        TopUac = transform.FindChild("Armature/上衣3").GetComponent<DragonBones.UnityArmatureComponent>();
        HeadUac = transform.FindChild("Armature/脑壳3").GetComponent<DragonBones.UnityArmatureComponent>();
        DressUac = transform.FindChild("Armature/裙子3").GetComponent<DragonBones.UnityArmatureComponent>();
        MouthUac = transform.FindChild("Armature/嘴巴3").GetComponent<DragonBones.UnityArmatureComponent>();
        LeftShoeUac = transform.FindChild("Armature/鞋子3").GetComponent<DragonBones.UnityArmatureComponent>();
        HeadWearUac = transform.FindChild("Armature/头饰品3").GetComponent<DragonBones.UnityArmatureComponent>();
        // The right shoe is taken as the sibling directly after the left one; e.g. a left shoe at
        // sibling index 5 gives the right shoe at index 6.
        RightShoeUac = transform.FindChild("Armature").GetChild(LeftShoeUac.transform.GetSiblingIndex() + 1).GetComponent<DragonBones.UnityArmatureComponent>();
        // ResetDepth reads all eight part fields, so it must run after they are all found.
        ResetDepth();
        // Added only after the parts exist, because OnStart rebuilds the eye slot and calls
        // ResetDepth.
        UAC.AddEventListener("start", OnStart);
        return UAC;
    }

    /// <summary>
    /// Set 1 version of BuildPink.
    /// </summary>
    public DragonBones.UnityArmatureComponent BuildBlond()
    {
        Build();
        Eye = "眼睛1";
        Top = "上衣1";
        Shoe = "鞋子1";
        Head = "脑壳1";
        Dress = "裙子1";
        Mouth = "嘴巴1";
        HeadWear = "头饰品1";

        UAC.armature.GetSlot("眼睛").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Eye);
        UAC.armature.GetSlot("上衣").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Top);
        UAC.armature.GetSlot("脑壳").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Head);
        UAC.armature.GetSlot("裙子").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Dress);
        UAC.armature.GetSlot("嘴巴").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Mouth);
        UAC.armature.GetSlot("鞋子左").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Shoe);
        UAC.armature.GetSlot("鞋子右").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Shoe);
        UAC.armature.GetSlot("头饰品").childArmature = DragonBones.UnityFactory.factory.BuildArmature(HeadWear);

        EyeUac = transform.FindChild("Armature/眼睛1").GetComponent<DragonBones.UnityArmatureComponent>();
        TopUac = transform.FindChild("Armature/上衣1").GetComponent<DragonBones.UnityArmatureComponent>();
        HeadUac = transform.FindChild("Armature/脑壳1").GetComponent<DragonBones.UnityArmatureComponent>();
        DressUac = transform.FindChild("Armature/裙子1").GetComponent<DragonBones.UnityArmatureComponent>();
        MouthUac = transform.FindChild("Armature/嘴巴1").GetComponent<DragonBones.UnityArmatureComponent>();
        LeftShoeUac = transform.FindChild("Armature/鞋子1").GetComponent<DragonBones.UnityArmatureComponent>();
        HeadWearUac = transform.FindChild("Armature/头饰品1").GetComponent<DragonBones.UnityArmatureComponent>();
        RightShoeUac = transform.FindChild("Armature").GetChild(LeftShoeUac.transform.GetSiblingIndex() + 1).GetComponent<DragonBones.UnityArmatureComponent>();
        ResetDepth();
        UAC.AddEventListener("start", OnStart);
        return UAC;
    }

    /// <summary>
    /// Set 2 version of BuildPink.
    /// </summary>
    public DragonBones.UnityArmatureComponent BuildBrown()
    {
        Build();
        Eye = "眼睛2";
        Top = "上衣2";
        Shoe = "鞋子2";
        Head = "脑壳2";
        Dress = "裙子2";
        Mouth = "嘴巴2";
        HeadWear = "头饰品2";

        UAC.armature.GetSlot("眼睛").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Eye);
        UAC.armature.GetSlot("上衣").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Top);
        UAC.armature.GetSlot("脑壳").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Head);
        UAC.armature.GetSlot("裙子").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Dress);
        UAC.armature.GetSlot("嘴巴").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Mouth);
        UAC.armature.GetSlot("鞋子左").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Shoe);
        UAC.armature.GetSlot("鞋子右").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Shoe);
        UAC.armature.GetSlot("头饰品").childArmature = DragonBones.UnityFactory.factory.BuildArmature(HeadWear);

        EyeUac = transform.FindChild("Armature/眼睛2").GetComponent<DragonBones.UnityArmatureComponent>();
        TopUac = transform.FindChild("Armature/上衣2").GetComponent<DragonBones.UnityArmatureComponent>();
        HeadUac = transform.FindChild("Armature/脑壳2").GetComponent<DragonBones.UnityArmatureComponent>();
        DressUac = transform.FindChild("Armature/裙子2").GetComponent<DragonBones.UnityArmatureComponent>();
        MouthUac = transform.FindChild("Armature/嘴巴2").GetComponent<DragonBones.UnityArmatureComponent>();
        LeftShoeUac = transform.FindChild("Armature/鞋子2").GetComponent<DragonBones.UnityArmatureComponent>();
        HeadWearUac = transform.FindChild("Armature/头饰品2").GetComponent<DragonBones.UnityArmatureComponent>();
        RightShoeUac = transform.FindChild("Armature").GetChild(LeftShoeUac.transform.GetSiblingIndex() + 1).GetComponent<DragonBones.UnityArmatureComponent>();
        ResetDepth();
        UAC.AddEventListener("start", OnStart);
        return UAC;
    }

    /// <summary>
    /// Handles the root armature's "start" events by the name of the animation that starts.
    /// "newAnimation1" shows "眼睛表情1" in the eye slot and locks PlayAnim. "newAnimation" restores
    /// the saved Eye name and unlocks. Any other animation only resets depth.
    /// </summary>
    public void OnStart(string str, DragonBones.EventObject eventObject)
    {
        if (eventObject.animationState.name == "newAnimation1")
        {
            AnimLock = true;
            // Eye keeps its value here, so the chosen eye can be rebuilt when "newAnimation"
            // starts.
            UAC.armature.GetSlot("眼睛").childArmature = DragonBones.UnityFactory.factory.BuildArmature("眼睛表情1");
            EyeUac = transform.FindChild("Armature/眼睛表情1").GetComponent<DragonBones.UnityArmatureComponent>();
        }
        else if (eventObject.animationState.name == "newAnimation")
        {
            AnimLock = false;
            UAC.armature.GetSlot("眼睛").childArmature = DragonBones.UnityFactory.factory.BuildArmature(Eye);
            EyeUac = transform.FindChild("Armature/" + Eye).GetComponent<DragonBones.UnityArmatureComponent>();
        }
        ResetDepth();
    }

    /// <summary>
    /// Finds the index of the current name and passes it to the list's Prev to get the name to
    /// show. It then rebuilds that slot and restores the depths. If the name is not in the list,
    /// IndexOf gives -1, and that is what Prev receives.
    /// </summary>
    public void PrevEye()
    {
        int index1 = EyeList.IndexOf(Eye);
        Eye = EyeList.Prev(index1);
        ChangeClothes(ref EyeUac, Eye);
        ResetDepth();
    }

    public void PrevTop()
    {
        int index1 = TopList.IndexOf(Top);
        Top = TopList.Prev(index1);
        ChangeClothes(ref TopUac, Top);
        ResetDepth();
    }

    /// <summary>
    /// Both shoe slots get the same armature name, so the left and right shoes match after every
    /// step.
    /// </summary>
    public void PrevShoe()
    {
        int index1 = ShoeList.IndexOf(Shoe);
        Shoe = ShoeList.Prev(index1);
        ChangeClothes(ref LeftShoeUac, Shoe);
        ChangeClothes(ref RightShoeUac, Shoe);
        ResetDepth();
    }

    public void PrevHead()
    {
        int index1 = HeadList.IndexOf(Head);
        Head = HeadList.Prev(index1);
        ChangeClothes(ref HeadUac, Head);
        ResetDepth();
    }

    public void PrevDress()
    {
        int index1 = DressList.IndexOf(Dress);
        Dress = DressList.Prev(index1);
        ChangeClothes(ref DressUac, Dress);
        ResetDepth();
    }

    public void PrevMouth()
    {
        int index1 = MouthList.IndexOf(Mouth);
        Mouth = MouthList.Prev(index1);
        ChangeClothes(ref MouthUac, Mouth);
        ResetDepth();
    }
    public void PrevHeadWear()
    {
        int index1 = HeadWearList.IndexOf(HeadWear);
        HeadWear = HeadWearList.Prev(index1);
        ChangeClothes(ref HeadWearUac, HeadWear);
        ResetDepth();
    }

    /// <summary>
    /// Same as PrevEye but uses Next.
    /// </summary>
    public void NextEye()
    {
        int index1 = EyeList.IndexOf(Eye);
        Eye = EyeList.Next(index1);
        ChangeClothes(ref EyeUac, Eye);
        ResetDepth();
    }

    public void NextTop()
    {
        int index1 = TopList.IndexOf(Top);
        Top = TopList.Next(index1);
        ChangeClothes(ref TopUac, Top);
        ResetDepth();
    }

    public void NextShoe()
    {
        int index1 = ShoeList.IndexOf(Shoe);
        Shoe = ShoeList.Next(index1);
        ChangeClothes(ref LeftShoeUac, Shoe);
        ChangeClothes(ref RightShoeUac, Shoe);
        ResetDepth();
    }

    public void NextHead()
    {
        int index1 = HeadList.IndexOf(Head);
        Head = HeadList.Next(index1);
        ChangeClothes(ref HeadUac, Head);
        ResetDepth();
    }

    public void NextDress()
    {
        int index1 = DressList.IndexOf(Dress);
        Dress = DressList.Next(index1);
        ChangeClothes(ref DressUac, Dress);
        ResetDepth();
    }

    public void NextMouth()
    {
        int index1 = MouthList.IndexOf(Mouth);
        Mouth = MouthList.Next(index1);
        ChangeClothes(ref MouthUac, Mouth);
        ResetDepth();
    }
    public void NextHeadWear()
    {
        int index1 = HeadWearList.IndexOf(HeadWear);
        HeadWear = HeadWearList.Next(index1);
        ChangeClothes(ref HeadWearUac, HeadWear);
        ResetDepth();
    }

    /// <summary>
    /// Passes a fixed value per layer to SetLZ: 2 for the root, 0 for the head, legs and neck,
    /// -0.001 for the eyes, mouth, shoes, head wear and hands, -0.002 for the dress and -0.003 for
    /// the top. It is called after every swap because a swap replaces the part's component.
    /// </summary>
    public void ResetDepth()
    {
        UAC.transform.SetLZ(2);
        HeadUac.transform.SetLZ(0);

        EyeUac.transform.SetLZ(-0.001f);
        TopUac.transform.SetLZ(-0.003f);
        DressUac.transform.SetLZ(-0.002f);
        MouthUac.transform.SetLZ(-0.001f);
        LeftShoeUac.transform.SetLZ(-0.001f);
        RightShoeUac.transform.SetLZ(-0.001f);
        HeadWearUac.transform.SetLZ(-0.001f);

        // No fields hold the legs, neck and hands, so they are looked up by name on each call; a
        // missing name gives null from FindChild and throws here.
        transform.FindChild("Armature/左腿").SetLZ(0);
        transform.FindChild("Armature/右腿").SetLZ(0);
        transform.FindChild("Armature/脖子").SetLZ(0);

        transform.FindChild("Armature/左手").SetLZ(-0.001f);
        transform.FindChild("Armature/右手").SetLZ(-0.001f);

    }

    /// <summary>
    /// Rebuilds the slot that holds uac with the named armature and, through ref, points the
    /// caller's field at the new component.
    /// </summary>
    public void ChangeClothes(ref DragonBones.UnityArmatureComponent uac, string armatureName)
    {
        // Read from the old component before the swap; the new component is expected at this same
        // index.
        int index = uac.transform.GetSiblingIndex();
        // armature.parent is the root armature's slot that holds this part, so assigning
        // childArmature there replaces the part in place.
        uac.armature.parent.childArmature = DragonBones.UnityFactory.factory.BuildArmature(armatureName);
        // found by its place in the armature, as the right shoe is in Build: both shoes carry the same name
        uac = transform.FindChild("Armature").GetChild(index).GetComponent<DragonBones.UnityArmatureComponent>();
    }

    #endregion

}
