/*
 * Keeps a short, timed stack of info messages on a fading panel. Show fades the panel in, adds a
 * pooled text and holds at most five entries, dropping the oldest. FixedUpdate fades the whole
 * panel out once its timer expires, and fades out each message separately after 45 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManaInfo : Regist
{
    #region 说明物件

    public class InfoText
    {
        public float Timer;
        public Text Text;
    }

    public static CanvasGroup CanvasGroup_;
    public static bool Lock;
    public static float Timer;

    public static List<InfoText> TextList = new List<InfoText>();

    public static CanvasGroup CanvasGroup
    {
        get
        {
            if (CanvasGroup_ == null) { CanvasGroup_ = ManaReso.Get<CanvasGroup>("J_Info"); }
            return CanvasGroup_;
        }
        set { CanvasGroup_ = value; }
    }

    public void FixedUpdate()
    {
        Timer -= Time.fixedDeltaTime;
        // Lock makes the panel fade out only once for each Show.
        if (Timer <= 0 && Lock)
        {
            Lock = false;
            CanvasGroup.TweenBacCG();
        }
        for (int i = 0; i < TextList.Count; i++)
        {
            InfoText text = TextList[i];
            text.Timer -= Time.fixedDeltaTime;
            if (text.Timer < 0)
            {
                text.Text.TweenBacGra();
                // Stepping i back stops the next entry from being skipped after removal.
                TextList.RemoveAt(i--);
            }
        }
    }

    public static void Show(string str, float time = 10)
    {
        CanvasGroup.TweenForCG();
        if (TextList.Count == 5)
        {
            ManaReso.Save(TextList[0].Text);
            TextList.RemoveAt(0);
        }
        Text text = ManaReso.GetInfoItem();
        InfoText info = new InfoText();
        text.text = str;
        text.SetAlpha(1);
        // Each message lasts 45 seconds whatever time is passed; time only controls how long the
        // panel stays shown.
        info.Timer = 45;
        info.Text = text;
        TextList.Add(info);
        Lock = true;
        Timer = time;
    }

    #endregion
}
