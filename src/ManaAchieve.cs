/*
 * Builds achievements from config, marks saved ones as unlocked, and registers the ones that are
 * eligible. RegistValueA fills AchieveDic and must run first, since it sets Instance, which Reload
 * needs. UpdateStatus forwards values to the per-type delegates in DeleDic, UpdateHint turns the
 * achievement outline tween on or off, and Reload clears both dictionaries and rebuilds them.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 成就
/// </summary>
public class ManaAchieve : Regist
{
    /// <summary>
    /// 实例
    /// </summary>
    public static ManaAchieve Instance;

    /// <summary>
    /// 成就字典
    /// </summary>
    public static Dictionary<int, Achieve> AchieveDic = new();

    /// <summary>
    /// 成就类型对应事件
    /// </summary>
    public static Dictionary<AchieveType, UnityEngine.Events.UnityAction<double>> DeleDic = new();

    /// <summary>
    /// 添加监听
    /// </summary>
    public override void RegistValueA()
    {
        Instance = this;
        List<XmlAttributeCollection> configList = ManaData.GetAchieveConfig();
        for (int i = 0; i < configList.Count; i++)
        {
            // The result is discarded, so only the constructor's side effects matter. AchieveDic
            // is indexed by id right after this loop.
            new Achieve(configList[i]);
        }

        List<int> achieveList = ManaData.GetAchieveList();
        for (int i = 0; i < achieveList.Count; i++)
        {
            // Saved ids mark earned achievements. An id that is absent from AchieveDic throws
            // KeyNotFoundException.
            AchieveDic[achieveList[i]].Lock = false;
        }

        foreach (KeyValuePair<int, Achieve> item in AchieveDic)
        {
            Achieve achieve = item.Value;
            if (achieve.Lock)
            {
                // A locked achievement registers only when it has no parent (-1) or its parent is
                // already unlocked, so a chain opens one step at a time.
                if (achieve.Parent is -1 || AchieveDic[achieve.Parent].Lock is false)
                {
                    achieve.Regist();
                }
            }
            else
            {
                // Unlocked achievements still register unless they are flagged Delete.
                if (achieve.Delete is false)
                {
                    achieve.Regist();
                }
            }
        }
    }

    /// <summary>
    /// 首场战斗成就结束
    /// </summary>
    public override void RegistValueB()
    {
        UpdateHint();
    }

    /// <summary>
    /// 更新提示
    /// </summary>
    public static void UpdateHint()
    {
        if (ManaTutorial.TutorialA)
        {
            //关闭第一引导回正常状态不开启成就
            return;
        }

        TweenOutline outline = ManaReso.Get<Outline>(nameof(EnumerCommon.C_Achieve), true).GetTweenOutline();
        // The first completed achievement resumes or starts the tween and then returns. With none
        // completed, the outline is disabled and paused below.
        foreach (KeyValuePair<int, Achieve> item in AchieveDic)
        {
            Achieve achieve = item.Value;
            if (achieve.Complete)
            {
                if (outline.InPause)
                {
                    outline.Resume();
                    outline.Target.enabled = true;
                }
                else
                {
                    outline.StartForward();
                }

                return;
            }
        }

        outline.Target.enabled = false;
        outline.Pause();
    }

    /// <summary>
    /// 更新状态
    /// </summary>
    public static void UpdateStatus(AchieveType type, double value)
    {
        // Achievement types without a delegate are silently ignored.
        if (DeleDic.TryGetValue(type, out UnityEngine.Events.UnityAction<double> action))
        {
            DeleDic[type].SafeInvoke(value);
        }
    }

    /// <summary>
    /// 重新加载
    /// </summary>
    public static void Reload()
    {
        foreach (KeyValuePair<int, Achieve> item in AchieveDic)
        {
            // Item views are handed back to ManaReso before the dictionaries are replaced.
            if (item.Value.AchieveItem != null)
            {
                ManaReso.Save<Transform>(item.Value.AchieveItem, true);
            }
        }

        DeleDic = new();
        AchieveDic = new();
        Instance.RegistValueA();
    }
}
