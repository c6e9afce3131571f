/*
 * Runs scripted tutorials as chains of static steps. Each EnterX step sets up masks, tweens and
 * highlights and hooks a one-time button or tween event, whose callback leads to EndX; EndX clears
 * the highlight and calls the next step. Tutorial A stores only 1, 2, 4 and 6 in TutorialIndexA,
 * and RegistValueC resumes there on load. Tutorial B pauses the mini game across six flower
 * presses, and C leads to a visit and back. The exemption getters return true while their flag is
 * set, or else use up one unit of a counter that steps set to 1 and the ends reset to 0.
 */
using System.Xml.Serialization;
using LitJson;
using UnityEngine;
using UnityEngine.UI;


public class ManaTutorial : Regist
{
    public static bool PayExempt_;
    public static bool ConnectExempt_;
    public static int PayExemptAmt;
    public static int ConnectExemptAmt;

    /// <summary>
    /// Reading this has a side effect. With the flag off and PayExemptAmt at 1, the first read
    /// returns true and lowers the count to 0, and the next read returns false. The setter changes
    /// only the flag.
    /// </summary>
    public static bool PayExempt
    {
        get
        {
            if (PayExempt_)
            {
                return true;
            }

            // A negative count acts like zero and is left as it is.
            if (PayExemptAmt > 0)
            {
                PayExemptAmt--;
                return true;
            }

            return false;
        }
        set { PayExempt_ = value; }
    }

    /// <summary>
    /// Follows the same rules as PayExempt, with its own flag and counter.
    /// </summary>
    public static bool ConnectExempt
    {
        get
        {
            if (ConnectExempt_)
            {
                return true;
            }

            if (ConnectExemptAmt > 0)
            {
                ConnectExemptAmt--;
                return true;
            }

            return false;
        }
        set { ConnectExempt_ = value; }
    }

    /// <summary>
    /// EndA clears TutorialA. While it is set, Instantiate adds the Tutorial object and
    /// RegistValueC resumes at TutorialIndexA.
    /// </summary>
    public static bool TutorialA;
    public static bool TutorialB;
    public static bool TutorialC;
    /// <summary>
    /// EnterB1 and EnterC1 clear these two flags as they begin.
    /// </summary>
    public static bool TutorialB_;
    public static bool TutorialC_;
    public static int TutorialIndexA;
    public static int TutorialIndexB;
    public static int TutorialIndexC;


    /// <summary>
    /// Only when tutorial A is pending does this add the Tutorial object under this transform. It
    /// goes through AddScript, so the Regist handling there applies.
    /// </summary>
    public override void Instantiate()
    {
        if (TutorialA)
        {
            ManaReso.Get("Tutorial", Folder.Scene, true, transform).AddScript<Tutorial>();
        }
    }


    public override void RegistValueC()
    {
        // The material is assigned before Tutorial.Material reads it back, so both refer to the
        // UIMaskMat assigned here.
        ManaReso.Get<Image>("N_Mask", true).material = ManaReso.Load<Material>("UIMaskMat", Folder.UI);
        Tutorial.Arrow = ManaReso.Get("N_Arrow", true);
        Tutorial.Material = ManaReso.Get<Image>("N_Mask", true).material;

        if (TutorialA)
        {
            ManaReso.Get("TutorialMask", true).AddScript<SceneMask>();
            // The final true is CreateTweenSr's group flag. AlphaOnly is then set on the returned
            // tween.
            ManaReso.Get("Tutorial", true).CreateTweenSr(0f, 1f, 1f, true, true, Curve.EaseOutQuad, false, true).AlphaOnly = true;
            // The two Vector3s and duration 1 select the CreateTweenScale form that takes both
            // vectors, from 0.75 to 0.9 on every axis.
            ManaReso.Get("PlayerBk1", true).CreateTweenScale(new Vector3(0.75f, 0.75f, 0.75f), new Vector3(.9f, .9f, .9f), 1, true, true, Curve.EaseOutQuad);
            ManaReso.Get("PlayerBk2", true).CreateTweenScale(new Vector3(0.75f, 0.75f, 0.75f), new Vector3(.9f, .9f, .9f), 1, true, true, Curve.EaseOutQuad);
            ManaReso.Get("PlayerBk3", true).CreateTweenScale(new Vector3(0.75f, 0.75f, 0.75f), new Vector3(.9f, .9f, .9f), 1, true, true, Curve.EaseOutQuad);
            // The mask tween runs from alpha 0 to 180/255, about 0.71, over 0.25 s.
            ManaReso.Get("TutorialMask", true).CreateTweenSr(0f, 180f / 255f, .25f, true, true, Curve.EaseOutQuad, false, false);

            // Any index other than 1, 2, 4 or 6 sets up the tweens above but enters no step.
            if (TutorialIndexA == 1)
            {
                EnterA1();
            }
            else if (TutorialIndexA == 2)
            {
                EnterA2();
            }
            else if (TutorialIndexA == 4)
            {
                // Unlike EnterA4, which waits for D_MiniGame's BackwardFinish, this path shows the
                // tutorial objects and highlights the first garden slot at once.
                ManaReso.SetActive("N_Tutorial");
                ManaReso.SetActive("Tutorial");
                ManaReso.SetActive("TutorialMask");
                ManaReso.SetActive("TutorialCollider");
                Garden.Instance.TutorialToRegular();
                ManaUI.Instance.TutorialToRegular();

                // This needs at least one garden slot; an empty SlotList throws here.
                Transform slot = ManaGarden.SlotList[0].transform;
                Tutorial.HightScene(0.1f, 0.075f, slot.FindChild("SlotArrow"), slot);
            }
            else if (TutorialIndexA == 6)
            {
                // Calls TutorialToRegular itself because EnterA6 does not.
                Garden.Instance.TutorialToRegular();
                ManaUI.Instance.TutorialToRegular();
                EnterA6();
            }
        }
    }


    //대사 1 입장
    public static void EnterA1()
    {
        // Saves resume point 1 and shows the character choice screen. Confirming makes
        // ManaPlayer.SeleTra the player and moves it under Garden.
        TutorialIndexA = 1;
        // The destination-only overload applies, so .9 is the target scale and 1 the duration.
        ManaPlayer.PlayerPink.CreateTweenScale(.9f, 1f, true, true, Curve.EaseOutQuad);
        ManaPlayer.PlayerBlond.CreateTweenScale(.9f, 1f, true, true, Curve.EaseOutQuad);
        ManaPlayer.PlayerBrown.CreateTweenScale(.9f, 1f, true, true, Curve.EaseOutQuad);
        ManaReso.Get("PlayerBk2", true).TweenForScale();
        ManaPlayer.PlayerBlond.TweenForScale();
        ManaReso.SetActive("PlayerBk1");
        ManaReso.SetActive("PlayerBk2");
        ManaReso.SetActive("PlayerBk3");
        ManaReso.SetActive("TutorialMask");
        ManaReso.SetActive("TutorialCollider");
        ManaReso.SetActive("N_Tutorial");
        ManaReso.SetActive("N_Confirm");
        // ManaPlayer.SeleTra must already hold the chosen character when Confirm is pressed.
        ManaReso.AddButtonEventOnetime("N_Confirm", () =>
        {
            Transform tra = ManaPlayer.SeleTra;
            ManaPlayer.Player = tra.GetComponent<Player>();
            tra.parent = ManaReso.Get("Garden", true);
            ManaReso.TraDic.Add(tra.name, tra);
            ManaAudio.PlayClip(Clip.BtnClip);
            ManaReso.Get("PlayerBk1", true).SetCollider(false);
            ManaReso.Get("PlayerBk2", true).SetCollider(false);
            ManaReso.Get("PlayerBk3", true).SetCollider(false);
            // The scale and position tweens toward PlayerPosTra run together over 1 s. The step
            // ends on the Tutorial sprite's BackwardFinish, not on these tweens.
            tra.CreateTweenScale(ManaReso.Get("PlayerPosTra", true).localScale, 1, true, true, Curve.EaseOutQuad);
            tra.CreateTweenVec3D(ManaReso.Get("PlayerPosTra", true).position, 1f, false, true, true, Curve.EaseOutQuad);
            tra.TweenForVec();
            tra.TweenForScale();
            ManaReso.Get("N_Confirm", true).TweenBacCG();
            TweenRoot tween = ManaReso.Get("Tutorial", true).TweenBacSr();
            tween.AddEventOnetime(EventType.BackwardFinish, () =>
            {
                EndA1();
            });
        });
    }


    //대화 1서 퇴장
    public static void EndA1()
    {
        // Unity destroys objects at the end of the frame, so they still exist while EnterA2 runs
        // in this frame.
        Destroy(ManaReso.Get("PlayerBk1", true).gameObject);
        Destroy(ManaReso.Get("PlayerBk2", true).gameObject);
        Destroy(ManaReso.Get("PlayerBk3", true).gameObject);
        EnterA2();
    }


    //대사 2 입장
    public static void EnterA2()
    {
        // Saves resume point 2 and hides the coin, setting, achieve and manage buttons, so only
        // C_Group and the mini game entry are brought in.
        TutorialIndexA = 2;
        Garden.Instance.TutorialToRegular();
        ManaUI.Instance.TutorialToRegular();
        ManaReso.Get("C_Group", true).TweenForCG();
        ManaReso.Get("C_MiniGame", true).TweenForCG();
        ManaReso.SetActive("C_Coin", false);
        ManaReso.SetActive("C_Setting", false);
        ManaReso.SetActive("C_Achieve", false);
        ManaReso.SetActive("C_Manage", false);
        ManaReso.SetActive("N_Tutorial");

        TweenRoot root = ManaReso.Get("N_Mask", true).TweenForGra();
        // The highlight is tied to ForwardFinish of the N_Mask tween just started, so it appears
        // when that tween ends.
        root.AddEventOnetime(EventType.ForwardFinish, () =>
        {
            Tutorial.HightScreen(ManaReso.Get("C_MiniArrow0", true), ManaReso.Get("C_MiniArrow1", true), ManaReso.Get("C_MiniGame", true));
        });
        ManaReso.AddButtonEventOnetime("C_MiniGame", () =>
        {
            EndA2();
        });
    }


    //대화 2서 퇴장
    public static void EndA2()
    {
        Tutorial.HightDisable();
        EnterA3();
    }


    //대사 3 입장
    public static void EnterA3()
    {
        // TutorialIndexA is left at 2, so reloading during this step resumes at EnterA2.
        ManaReso.Get("Tutorial", true).SetCollider(false);
        // D_Quit stays hidden through the mini game round, and EndA3 shows it again.
        ManaReso.SetActive("D_Quit", false);
        TweenRoot tween = ManaReso.Get("D_MiniGame", true).GetTweenCG();
        tween.AddEventOnetime(EventType.ForwardFinish, () =>
        {
            Tutorial.HightScreen(ManaReso.Get("D_BeginArrow0", true), ManaReso.Get("D_BeginArrow1", true), ManaReso.Get("D_Begin", true));
        });
        // Pressing Begin only clears the highlight; the step ends when Da_GetAward is pressed.
        ManaReso.PushButtonEventOnetime("D_Begin", () =>
        {
            Tutorial.HightDisable();
        });
        ManaReso.AddButtonEventOnetime("Da_GetAward", () =>
        {
            EndA3();
        });
    }


    //대화 3서 퇴장
    public static void EndA3()
    {
        Tutorial.HightDisable();
        ManaReso.SetActive("D_Quit", true);
        EnterA4();
    }


    //대사 4 입장
    public static void EnterA4()
    {
        // Saves resume point 4. The slot highlight waits until D_MiniGame's tween finishes
        // backward.
        TutorialIndexA = 4;
        TweenRoot tween = ManaReso.Get("D_MiniGame", true).GetTweenCG();
        tween.AddEventOnetime(EventType.BackwardFinish, () =>
        {
            ManaReso.Get("Tutorial", true).SetCollider();
            ManaReso.Get<SpriteRenderer>("TutorialMask", true).material.SetAlpha("_Color", 1f);

            ManaReso.SetActive("TutorialMask");
            ManaReso.SetActive("TutorialCollider");

            // Like the resume path, this needs at least one garden slot.
            Transform slot = ManaGarden.SlotList[0].transform;
            Tutorial.HightScene(0.1f, 0.075f, slot.FindChild("SlotArrow"), slot);
        });
    }


    //대화 4서 퇴장
    public static void EndA4()
    {
        Tutorial.HightDisable();
        EnterA5();
    }


    //대사 5 입장
    public static void EnterA5()
    {
        // The index stays 4. The tween TweenForCG returns gets two handlers: ForwardFinish
        // highlights the first grid item, and BackwardFinish ends the step.
        TweenRoot tween = ManaReso.Get("G_Flower", true).TweenForCG();
        tween.AddEventOnetime(EventType.ForwardFinish, () =>
        {
            Transform point = ManaReso.Get("G_RegularGrid", true).GetChild(0);
            Tutorial.HightScreen(point.FindChild("Arrow0"), point);
        });

        // FlowerInfoDic must contain key 1. Its button moves the highlight to G_Close, and closing
        // G_Flower, not the press itself, leads to EndA5.
        FlowerInfo item = ManaGarden.FlowerInfoDic[1];
        item.Button.AddButtonEventOnetime(() =>
        {
            Tutorial.HightDisable(0, false);
            Tutorial.HightScreen(ManaReso.Get("G_Arrow0", true), ManaReso.Get("G_Close", true));
        });
        ManaReso.AddButtonEventOnetime("G_Close", () =>
        {
            Tutorial.HightDisable();
        });
        tween.AddEventOnetime(EventType.BackwardFinish, () =>
        {
            EndA5();
        });
    }


    //대화 5서 퇴장
    public static void EndA5()
    {
        EnterA6();
    }


    //대사 6 입장
    public static void EnterA6()
    {
        // Saves resume point 6 and shows again the four buttons that EnterA2 hid.
        TutorialIndexA = 6;

        ManaReso.SetActive("C_Coin", true);
        ManaReso.SetActive("C_Setting", true);
        ManaReso.SetActive("C_Achieve", true);
        ManaReso.SetActive("C_Manage", true);
        ManaReso.SetActive("N_Tutorial");
        TweenRoot tween = ManaReso.Get("C_Group", true).TweenForCG();
        tween.AddEventOnetime(EventType.ForwardFinish, () =>
        {
            Tutorial.HightScreen(ManaReso.Get("C_ManageArrow0", true), ManaReso.Get("C_Manage", true));
        });
        ManaReso.AddButtonEventOnetime("C_Manage", () =>
        {
            EndA6();
        });
    }


    //대화 6서 퇴장
    public static void EndA6()
    {
        Tutorial.HightDisable();
        EnterA7();
    }


    //대사 7 입장
    public static void EnterA7()
    {
        // The index stays 6. ManaCenter.SkillDic must contain Ability1. Selecting it sets
        // PayExemptAmt to 1, so one later PayExempt read returns true. The Fe_Btn handler is added
        // only after Fe_Info has opened; it closes Fe_Info and moves on.
        TweenRoot tween = ManaReso.Get("F_Manage0", true).GetTweenVec();
        tween.AddEventOnetime(EventType.ForwardFinish, () =>
        {
            Transform item = ManaCenter.SkillDic["Ability1"].SkillItem;
            Tutorial.HightScreen(item.FindChild("Arrow0"), item.FindChild("Arrow1"), item.FindChild("Btn"));
        });
        SkillRoot skill = ManaCenter.SkillDic["Ability1"];
        skill.ItemBtn.AddButtonEventOnetime(() =>
        {
            Tutorial.HightDisable(0, true);
            PayExemptAmt = 1;
        });

        tween = ManaReso.Get("Fe_Info", true).GetTweenCG();
        tween.AddEventOnetime(EventType.ForwardFinish, () =>
        {
            Tutorial.HightScreen(ManaReso.Get("Fe_Arrow0", true), ManaReso.Get("Fe_Arrow1", true), ManaReso.Get("Fe_Btn", true));
            ManaReso.AddButtonEventOnetime("Fe_Btn", () =>
            {
                ManaReso.Get("Fe_Info", true).TweenBacCG();
                EndA7();
            });
        });
    }


    //대화 7서 퇴장
    public static void EndA7()
    {
        Tutorial.HightDisable(0, true);
        EnterA8();
    }


    //대사 8 입장
    public static void EnterA8()
    {
        // Waits for Fe_Info to close after step 7 before highlighting Skill1, which must be in
        // SkillDic. It then repeats step 7's pattern: the second lookup attaches the Fe_Btn setup
        // to Fe_Info's next ForwardFinish.
        TweenRoot tween = ManaReso.Get("Fe_Info", true).GetTweenCG();
        tween.AddEventOnetime(EventType.BackwardFinish, () =>
        {
            Transform item = ManaCenter.SkillDic["Skill1"].SkillItem;
            Tutorial.HightScreen(item.FindChild("Arrow0"), item.FindChild("Arrow1"), item.FindChild("Btn"));
        });
        SkillRoot skill = ManaCenter.SkillDic["Skill1"];
        skill.ItemBtn.AddButtonEventOnetime(() =>
        {
            Tutorial.HightDisable(0, true);
            PayExemptAmt = 1;
        });

        tween = ManaReso.Get("Fe_Info", true).GetTweenCG();
        tween.AddEventOnetime(EventType.ForwardFinish, () =>
        {
            Tutorial.HightScreen(ManaReso.Get("Fe_Arrow0", true), ManaReso.Get("Fe_Arrow1", true), ManaReso.Get("Fe_Btn", true));
            ManaReso.AddButtonEventOnetime("Fe_Btn", () =>
            {
                ManaReso.Get("Fe_Info", true).TweenBacCG();
                EndA8();
            });
        });
    }


    //대화 8서 퇴장
    public static void EndA8()
    {
        Tutorial.HightDisable(0, true);
        EnterA9();
    }


    //대사 9 입장
    public static void EnterA9()
    {
        TweenRoot tween = ManaReso.Get("Fe_Info", true).GetTweenCG();
        tween.AddEventOnetime(EventType.BackwardFinish, () =>
        {
            // A count of 1 grants a single true read of ConnectExempt during this last step.
            ConnectExemptAmt = 1;
            Tutorial.HightScreen(ManaReso.Get("F_Arrow0", true), ManaReso.Get("F_Skill1", true));
        });
        // The step ends on F_SkillBk11, not on the highlighted F_Skill1.
        ManaReso.AddButtonEventOnetime("F_SkillBk11", () =>
        {
            EndA();
        });
    }


    //대화 9서 퇴장
    public static void EndA()
    {
        // Resetting both counters to 0 drops any exemption still unread when tutorial A ends.
        TutorialA = false;
        ManaAchieve.UpdateHint();
        Tutorial.HightDisable();
        ManaReso.SetActive("Tutorial", false);
        ManaReso.SetActive("N_Tutorial", false);
        ManaPlayer.Player.SetAllCollider();
        PayExemptAmt = 0;
        ConnectExemptAmt = 0;
    }


    //대사 C1
    public static void EndC1()
    {
        // Only clears the highlight set on C_Visit.
        Tutorial.HightDisable();
    }


    //퇴장
    public static void EndC()
    {
        // Ends tutorial C, runs N_Tutorial's CG tween backward and resets both exemption counters.
        TutorialC = false;
        ManaReso.Get("N_Tutorial", true).TweenBacCG();
        PayExemptAmt = 0;
        ConnectExemptAmt = 0;
    }


    //대사 C1 입장
    public static void EnterC1()
    {
        // The handlers are nested, and each registers the next. Fe_Info closing starts F_Manage's
        // backward tween. F_Manage0 finishing backward starts the C_Group tweens, and C_Group
        // finishing forward shows N_Mask. N_Mask finishing forward grants one pay exemption and
        // highlights C_Visit. One tween variable is reused, and every handler is attached right
        // after its assignment, so each binds to the intended tween.
        TutorialC = true;
        TutorialC_ = false;
        TweenRoot tween = ManaReso.Get("Fe_Info", true).TweenBacCG();
        tween.AddEventOnetime(EventType.BackwardFinish, () =>
        {
            ManaReso.Get("F_Manage", true).TweenBacGra();
            tween = ManaReso.Get("F_Manage0", true).GetTweenVec();
            tween.AddEventOnetime(EventType.BackwardFinish, () =>
            {
                ManaReso.Get("C_Group", true).TweenReForCG();
                ManaReso.Get("C_Group0", true).TweenReForCG();
            });

            tween = ManaReso.Get("C_Group", true).GetTweenCG();
            tween.AddEventOnetime(EventType.ForwardFinish, () =>
            {
                ManaReso.SetActive("N_Tutorial");
                tween = ManaReso.Get("N_Mask", true).TweenForGra();
                tween.AddEventOnetime(EventType.ForwardFinish, () =>
                {
                    PayExemptAmt = 1;
                    ManaReso.SetActive("C_Visit");
                    Tutorial.HightScreen(ManaReso.Get("C_VisitArrow0", true), ManaReso.Get("C_Visit", true));
                    ManaReso.AddButtonEventOnetime("C_Visit", () =>
                    {
                        EndC1();
                    });
                });
            });
        });
    }


    //대사 C2 입장
    public static void EnterC2()
    {
        // After I_BlackMask finishes forward, waits 3 s through Auxiliary.DelayCall, then shows
        // and highlights C_Return; pressing it calls EndC.
        TweenRoot tween = ManaReso.Get("I_BlackMask", true).GetTweenCG();
        tween.AddEventOnetime(EventType.ForwardFinish, () =>
        {
            Auxiliary.Instance.DelayCall(() =>
            {
                ManaReso.SetActive("C_Return");
                Tutorial.HightScreen(ManaReso.Get("C_ReturnArrow0", true), ManaReso.Get("C_Return", true));
                ManaReso.AddButtonEventOnetime("C_Return", () => { EndC(); });
            }, 3f);
        });
    }


    //대화 B1. 퇴장
    public static void EndB1()
    {
        // EndB1 to EndB5 each only clear the highlight with (0, false). EndB also unpauses the
        // mini game and clears TutorialB.
        Tutorial.HightDisable(0, false);
    }


    //대화 B2. 퇴장
    public static void EndB2()
    {
        Tutorial.HightDisable(0, false);
    }


    //대화 B3. 퇴장
    public static void EndB3()
    {
        Tutorial.HightDisable(0, false);
    }


    //대화 B4. 퇴장
    public static void EndB4()
    {
        Tutorial.HightDisable(0, false);
    }


    //대화 B5. 퇴장
    public static void EndB5()
    {
        Tutorial.HightDisable(0, false);
    }


    //퇴장
    public static void EndB()
    {
        Tutorial.HightDisable();
        TutorialB = false;
        ManaMiniGame.Pause = false;
    }


    //첫번째 봉오리
    public static void EnterB1()
    {
        // Pauses the mini game for the whole B sequence. If IndexMap returns 3 for the head of
        // IndexList, the arrow and button used are D_FlowerArrow3 and D_FlowerBtn3.
        TutorialB_ = false;
        ManaReso.Get("N_Mask", true).TweenForGra();
        ManaReso.SetActive("N_Tutorial");
        ManaMiniGame.Pause = true;
        int index = ManaMiniGame.IndexMap(ManaMiniGame.IndexList[0]);
        Tutorial.HightScreen(ManaReso.Get("D_FlowerArrow" + index, true), ManaReso.Get("D_FlowerBtn" + index, true));
        ManaReso.AddButtonEventOnetime("D_FlowerBtn" + index, () =>
        {
            EndB1();
            EnterB2();
        });
    }


    //두번째 봉오리
    public static void EnterB2()
    {
        // Each step reads the head of IndexList at call time. If the head has not changed since
        // the last press, the same button is highlighted again.
        int index = ManaMiniGame.IndexMap(ManaMiniGame.IndexList[0]);
        Tutorial.HightScreen(ManaReso.Get("D_FlowerArrow" + index, true), ManaReso.Get("D_FlowerBtn" + index, true));
        ManaReso.AddButtonEventOnetime("D_FlowerBtn" + index, () =>
        {
            EndB2();
            EnterB3();
        });
    }


    //세번째 봉오리
    public static void EnterB3()
    {
        int index = ManaMiniGame.IndexMap(ManaMiniGame.IndexList[0]);
        Tutorial.HightScreen(ManaReso.Get("D_FlowerArrow" + index, true), ManaReso.Get("D_FlowerBtn" + index, true));
        ManaReso.AddButtonEventOnetime("D_FlowerBtn" + index, () =>
        {
            EndB3();
            EnterB4();
        });
    }


    //네번째 봉오리
    public static void EnterB4()
    {
        int index = ManaMiniGame.IndexMap(ManaMiniGame.IndexList[0]);
        Tutorial.HightScreen(ManaReso.Get("D_FlowerArrow" + index, true), ManaReso.Get("D_FlowerBtn" + index, true));
        ManaReso.AddButtonEventOnetime("D_FlowerBtn" + index, () =>
        {
            EndB4();
            EnterB5();
        });
    }


    //다섯번째 봉오리
    public static void EnterB5()
    {
        int index = ManaMiniGame.IndexMap(ManaMiniGame.IndexList[0]);
        Tutorial.HightScreen(ManaReso.Get("D_FlowerArrow" + index, true), ManaReso.Get("D_FlowerBtn" + index, true));
        ManaReso.AddButtonEventOnetime("D_FlowerBtn" + index, () =>
        {
            EndB5();
            EnterB6();
        });
    }


    //여섯번째 봉오리
    public static void EnterB6()
    {
        // This is the sixth and last press, which ends tutorial B instead of chaining on.
        int index = ManaMiniGame.IndexMap(ManaMiniGame.IndexList[0]);
        Tutorial.HightScreen(ManaReso.Get("D_FlowerArrow" + index, true), ManaReso.Get("D_FlowerBtn" + index, true));
        ManaReso.AddButtonEventOnetime("D_FlowerBtn" + index, () =>
        {
            EndB();
        });
    }
}
