/*
 * Drives one garden flower: its icon, a pending care operation (Rip, Water or Fertilize) for the
 * mini-game, and a gold reward bubble that pays coins when collected. RegistImmed has to run
 * first, because it fills the renderer and transform fields from named children in ChildDic and
 * builds the tweens that the other methods replay. During the mini-game, GameBegin and CreateOp
 * set a required operation, Operate checks the player's choice, and GameOver clears it. The Award
 * property shows the bubble when set true and pays out through GetAward when set false. Retrieve
 * hands the flower and its elves back to ManaReso and resets the bubble without paying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Flower : Regist, IPointerClickHandler
{
    /// <summary>
    /// Backing field for OpType. Writing it directly skips the icon sprite update that the property
    /// setter does.
    /// </summary>
    public OpType OpType_;
    public SpriteRenderer FlowerIcon, OperateBk, OperateIcon, OperateOutline;
    /// <summary>
    /// Backing field for Award. Retrieve writes it directly so that no coins are paid out.
    /// </summary>
    public bool Award_;
    FlowerInfo FlowerInfo_;
    public int ID;
    public List<Transform> ElfList = new List<Transform>();
    public Slot Slot;

    public Animator ParticleAC;
    public Transform GoldBk, GoldIcon;
    public Dictionary<string, Transform> ChildDic = new Dictionary<string, Transform>();

    #region CoinFml
    /// <summary>
    /// Coin formula used outside visits. GetAward parses it with the variable "l" bound to the
    /// player level.
    /// </summary>
    public static string CoinFml;
    #endregion

    /// <summary>
    /// The setter swaps the OperateIcon sprite for Rip, Water and Fertilize. For OpType.Null the
    /// icon keeps whatever sprite it last had.
    /// </summary>
    public OpType OpType
    {
        get
        {
            return OpType_;
        }
        set
        {
            OpType_ = value;
            if (OpType_ == OpType.Rip)
            {
                OperateIcon.sprite = RipSprite;
            }
            else if (OpType_ == OpType.Water)
            {
                OperateIcon.sprite = WaterSprite;
            }
            else if (OpType_ == OpType.Fertilize)
            {
                OperateIcon.sprite = FertilizeSprite;
            }
        }
    }

    /// <summary>
    /// Setting true shows the bubble. Setting false always calls GetAward and grants coins, even if
    /// the value was already false.
    /// </summary>
    public bool Award
    {
        get
        {
            return Award_;
        }
        set
        {
            Award_ = value;
            if (Award_)
            {
                ShowAward();
            }
            else
            {
                GetAward();
            }
        }
    }

    /// <summary>
    /// Each access asks ManaReso.LoadSprite again; nothing is cached in this class.
    /// </summary>
    public Sprite RipSprite
    {
        get
        {
            return ManaReso.LoadSprite("Rip", Folder.UI);
        }
    }

    public Sprite WaterSprite
    {
        get
        {
            return ManaReso.LoadSprite("Water", Folder.UI);
        }
    }
    public Sprite FertilizeSprite
    {
        get
        {
            return ManaReso.LoadSprite("Fertilize", Folder.UI);
        }
    }

    /// <summary>
    /// The setter copies ID and the icon from the new info, so the value must be non-null.
    /// </summary>
    public FlowerInfo FlowerInfo
    {
        get
        {
            return FlowerInfo_;
        }
        set
        {
            FlowerInfo_ = value;
            ID = FlowerInfo.ID_;
            FlowerIcon.sprite = FlowerInfo.Icon;
        }
    }

    /// <summary>
    /// If the base registration reports true, setup is skipped and true is returned. Otherwise the
    /// children are looked up by exact name, which throws if one is missing, and false is returned.
    /// </summary>
    public override bool RegistImmed()
    {
        if (base.RegistImmed()) { return true; }
        enabled = true;

        Auxiliary.CompileDic(transform, ChildDic);
        GoldBk = ChildDic["GoldBk"];
        GoldIcon = ChildDic["GoldIcon"];
        ParticleAC = ChildDic["FlashLight"].GetComponent<Animator>();
        FlowerIcon = ChildDic["FlowerIcon"].GetComponent<SpriteRenderer>();
        OperateBk = ChildDic["OperateBk"].GetComponent<SpriteRenderer>();
        OperateIcon = ChildDic["OperateIcon"].GetComponent<SpriteRenderer>();
        OperateOutline = ChildDic["OperateOutline1"].GetComponent<SpriteRenderer>();

        // The gold bubble and its icon fade their alpha from 0 to 1 over one second. ShowAward
        // replays this fade.
        ExtensionAnim.CreateTweenSr(GoldBk, 0, 1, 1, false, true, Curve.EaseOutQuad, false, false);
        ExtensionAnim.CreateTweenSr(GoldIcon, 0, 1, 1, false, true, Curve.EaseOutQuad, false, false);
        // Red-tint flash over 0.2 s. When the forward pass finishes it plays backward, so the
        // sprite returns to white. Operate uses this on a wrong choice.
        TweenRoot FlowerSrTween = ExtensionAnim.CreateTweenSr(FlowerIcon, new Color(1, 1, 1), new Color(1, .5f, .5f), .2f, true, true, Curve.EaseOutQuad, false, true);
        FlowerSrTween.OnForwardFinish += () => { ExtensionAnim.TweenBacSr(FlowerIcon); };
        TweenRoot OperateBkSrTween = ExtensionAnim.CreateTweenSr(OperateBk, new Color(1, 1, 1), new Color(1, .5f, .5f), .2f, true, true, Curve.EaseOutQuad, false, true);
        OperateBkSrTween.OnForwardFinish += () => { ExtensionAnim.TweenBacSr(OperateBk); };
        // Grows the operation background by 0.1 per axis. When the shrink finishes, the background
        // is re-shown only if an operation is still pending, so after a correct Operate or
        // GameOver (OpType Null) it stays hidden.
        TweenRoot OperateBkScaleTween = ExtensionAnim.CreateTweenScale(OperateBk, OperateBk.transform.localScale + new Vector3(.1f, .1f, .1f), .25f, false, true, Curve.EaseOutQuad, false);
        OperateBkScaleTween.OnBackwardFinish += () => { if (OpType != OpType.Null) { ExtensionComponent.SetActive(OperateBk, true); } };

        return false;
    }

    /// <summary>
    /// The operation is cleared before shrinking, so the scale tween's backward callback sees Null
    /// and does not re-show OperateBk.
    /// </summary>
    public void GameOver()
    {
        OpType = OpType.Null;
        ExtensionComponent.SetActive(ChildDic["MiniGame"], false);
        ExtensionAnim.TweenBacScale(OperateBk);
    }

    public void GameBegin()
    {
        ExtensionComponent.SetActive(ChildDic["MiniGame"], true);
        ExtensionComponent.SetActive(OperateBk, false);
    }
    /// <summary>
    /// First operation in the queue: enlarged, full opacity, outline shown. The second is full
    /// opacity without an outline, and the third is half opacity without an outline.
    /// </summary>
    public void SetFirstOp()
    {
        ExtensionAnim.TweenForScale(OperateBk);

        ExtensionAlpha.SetAlpha(OperateIcon, 1);
        ExtensionAlpha.SetAlpha(OperateOutline, 1);
        ExtensionComponent.SetActive(OperateIcon, true);
        ExtensionComponent.SetActive(OperateOutline, true);
    }

    public void SetThirdOp()
    {
        ExtensionAlpha.SetAlpha(OperateIcon, .5f);
        ExtensionAlpha.SetAlpha(OperateOutline, .5f);
        ExtensionComponent.SetActive(OperateIcon, true);
        ExtensionComponent.SetActive(OperateOutline, false);
    }

    public void SetSecondOp()
    {
        ExtensionAlpha.SetAlpha(OperateIcon, 1);
        ExtensionAlpha.SetAlpha(OperateOutline, 1);
        ExtensionComponent.SetActive(OperateIcon, true);
        ExtensionComponent.SetActive(OperateOutline, false);
    }

    public void CreateOp(int sequence)
    {
        // r falls in [0,1] and is split into thirds. For example, 0.2 gives Rip, 0.5 gives Water
        // and 0.9 gives Fertilize.
        float r = UnityEngine.Random.Range(0f, 1f);
        ExtensionComponent.SetActive(OperateBk, true);

        if (r <= 0.3333333f)
        {
            OpType = OpType.Rip;
        }
        else if (r <= 0.6666666f)
        {
            OpType = OpType.Water;
        }
        else
        {
            OpType = OpType.Fertilize;
        }

        // Sequence 0 is styled as first and 1 as second. Any other value, including negatives,
        // gets the third style.
        if (sequence == 0)
        {
            SetFirstOp();
        }
        else if (sequence == 1)
        {
            SetSecondOp();
        }
        else
        {
            SetThirdOp();
        }
    }

    public void CreateOp(int sequence, OpType opType)
    {
        OpType = opType;
        ExtensionComponent.SetActive(OperateBk, true);
        if (sequence == 0)
        {
            SetFirstOp();
        }
        else if (sequence == 1)
        {
            SetSecondOp();
        }
        else
        {
            SetThirdOp();
        }
    }

    /// <summary>
    /// The pressed animation of the chosen tool plays whether or not it matches. A mismatch flashes
    /// and shakes, keeps the pending operation and returns false. A match adds 15 to the mini-game
    /// score and clears the operation.
    /// </summary>
    public bool Operate(OpType opType)
    {
        if (opType == OpType.Rip)
        {
            ExtensionAnim.TweenForScale(ManaReso.Get("D_Rip2"));
        }
        else if (opType == OpType.Water)
        {
            ExtensionAnim.TweenForScale(ManaReso.Get("D_Water2"));

        }
        else if (opType == OpType.Fertilize)
        {
            ExtensionAnim.TweenForScale(ManaReso.Get("D_Fertilize2"));
        }

        // When no operation is pending (Null), passing OpType.Null counts as a match and still
        // scores.
        if (opType != OpType)
        {
            //双方震动、闪烁
            ExtensionAnim.TweenForSr(OperateBk);
            ExtensionAnim.TweenForSr(FlowerIcon);
            ExtensionAnim.Shake(OperateIcon, .5f, 3, new Vector3(.2f, 0, 0));
            ManaAudio.PlayClip(Clip.ErrorClip);
            return false;
        }
        else
        {
            //播放每次操作的HUD效果
            ManaReso.GetHudText("+15", Color.white, 90, ChildDic["ScorePosTra"], ManaReso.Get("D_HudParent"));
            ManaMiniGame.Score += 15;
            //粒子特效
            PlayParticle();
            OpType = OpType.Null;
            // The shrink runs while OpType is already Null, so its completion callback leaves
            // OperateBk inactive.
            ExtensionAnim.TweenBacScale(OperateBk);
            ExtensionComponent.SetActive(OperateBk, false);
            ExtensionComponent.SetActive(OperateIcon, false);
            ExtensionComponent.SetActive(OperateOutline, false);
            ManaAudio.PlayClip(Clip.BtnClip);
            return true;
        }
    }

    /// <summary>
    /// The bounds are packed as (xMin, xMax, yMin, yMax) into a Vector4. The returned elf is kept
    /// in ElfList so Retrieve can hand it back.
    /// </summary>
    public void GetElf(ObjType elfType,float xMin = -.75f,float xMax = .75f,float yMin = 0,float yMax = .75f)
    {
        ElfList.Add(ManaReso.GetElf(this, new Vector4(xMin, xMax, yMin, yMax), elfType));
    }

    /// <summary>
    /// The flower and every elf go to ManaReso.Save. Then the list is replaced and Award_ is
    /// cleared without the property, so no payout happens.
    /// </summary>
    public void Retrieve()
    {
        ExtensionComponent.SetActive(ChildDic["Flash"], false);
        ExtensionComponent.SetActive(ChildDic["Particle System"], false);
        ManaReso.Save(this);

        for (int i = 0; i < ElfList.Count; i++)
        {
            ManaReso.Save(ElfList[i]);
        }
        ElfList = new List<Transform>();
        Award_ = false;
        ResetAward();
    }

    public void PlayParticle()
    {
        ParticleAC.SetTrigger("Play");
    }

    /// <summary>
    /// During a visit, the coin amount is a random point between two level-based formulas, rounded
    /// up. For example, min 10, max 20 and a roll of 0.25 give Lerp 12.5, so 13 coins. Otherwise
    /// CoinFml is used and FlowerCoin also increases.
    /// </summary>
    public void GetAward()
    {
        ManaAudio.PlayClip(Clip.CurrentClip);
        PlayParticle();
       
        int cacheCoin;
        if (ManaVisit.InVisit)
        {
            int CoinMin = Mathf.CeilToInt((float)Auxiliary.FmlParse(ManaVisit.AwardMinFml, new string[] { "l", ManaCenter.Level.ToString() }));
            int CoinMax = Mathf.CeilToInt((float)Auxiliary.FmlParse(ManaVisit.AwardMaxFml, new string[] { "l", ManaCenter.Level.ToString() }));
            cacheCoin = Mathf.CeilToInt(Mathf.Lerp(CoinMin, CoinMax, UnityEngine.Random.Range(0f, 1f)));

            ManaCenter.Coin += cacheCoin;
        }
        else
        {
            // The level is clamped to at least 1 before formatting, so level 0 is passed as "1".
            cacheCoin = Mathf.CeilToInt((float)Auxiliary.FmlParse(CoinFml, new string[] { "l", Mathf.Clamp(ManaCenter.Level, 1, float.PositiveInfinity).ToString() }));

            ManaCenter.Coin += cacheCoin;
            ManaCenter.FlowerCoin++;
        }
        ManaReso.GetHudText("<(金币)>+" + cacheCoin, Color.white, 90, ChildDic["GoldPosTra"], ManaReso.Get("A_HudParent"));

        ResetAward();
    }

    /// <summary>
    /// Hides the bubble, pauses both fade tweens and marks them at their origin, so the next
    /// ShowAward fades in from the start.
    /// </summary>
    public void ResetAward()
    {
        ExtensionComponent.SetActive(GoldBk, false);
        ExtensionAnim.GetTweenSr(GoldBk).Pause();
        ExtensionAnim.GetTweenSr(GoldIcon).Pause();
        ExtensionAnim.GetTweenSr(GoldBk).InOrigin = true;
        ExtensionAnim.GetTweenSr(GoldIcon).InOrigin = true;
    }

    /// <summary>
    /// The bubble is placed 2.5 units above the flower, then fades in while drifting up 0.5 over
    /// one second, ending 3 units above.
    /// </summary>
    public void ShowAward()
    {
        ExtensionTransform.SetY(GoldBk, transform.position.y + 2.5f);
        ExtensionAnim.TweenReForSr(GoldBk);
        ExtensionAnim.TweenReForSr(GoldIcon);
        ExtensionAnim.MoveOffset2D(GoldBk, new Vector3(0, .5f, 0), 1, true, Curve.EaseOutQuad);
    }

    /// <summary>
    /// A click on the flower itself opens its info card, except during a visit. A click on the gold
    /// bubble collects the reward through the Award setter.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.rawPointerPress.transform == transform)
        {
            if (ManaVisit.InVisit)
            {
                return;
            }
            ExtensionAnim.TweenForCG(ManaReso.Get("G_Flower"));
            ManaGarden.ShowFlowerCard(FlowerInfo);
        }
        else if (eventData.rawPointerPress.transform == GoldBk)
        {
            Award = false;
        }
    }
}
