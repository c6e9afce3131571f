/*
 * Shows a line of text that fades in, then fades out after the given number of seconds. Show
 * depends on Instance and Lab, which RegistImmed sets. Update counts Timer down and fades out only
 * on the frame it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示条: 显示文字若干秒后淡出
/// </summary>
public class Toast : Regist
{
    public static Toast Instance;
    public static Text Lab;
    public static float Timer;

    public override bool RegistImmed()
    {
        if (base.RegistImmed())
        {
            return true;
        }

        Instance = this;
        Lab = GetComponentInChildren<Text>();
        ExtensionAnim.CreateTweenCG(transform, 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);
        base.enabled = true;
        return false;
    }

    private void Update()
    {
        if (Timer <= 0) return;
        Timer -= Time.deltaTime;
        if (Timer <= 0) Instance.TweenBacCG();
    }

    public static void Show(float time, string str)
    {
        Lab.text = str;
        Timer = time;
        Instance.TweenForCG();
    }
}
