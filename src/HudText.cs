/*
 * Floating text. Show sets the content and timings, then FixedUpdate holds the text for the stay
 * time. After that it starts a fade once and drifts the text upward every step. When the fade
 * finishes, the object is passed to ManaReso.Save.
 */
using UnityEngine;
using UnityEngine.UI;
public class HudText : Regist
{
    public Text Text_;
    public float Speed;

    public float StayTimer;

    public bool Lock;

    /// <summary>
    /// Falls back to fetching the Text component on first access when none was assigned.
    /// </summary>
    public Text Text
    {
        get
        {
            if (Text_ == null)
            {
                Text_ = GetComponent<Text>();
            }

            return Text_;
        }

        set { Text_ = value; }
    }

    public override bool RegistImmed()
    {
        if (base.RegistImmed())
        {
            return true;
        }

        base.enabled = true;
        return false;
    }

    private void FixedUpdate()
    {
        StayTimer -= Time.fixedDeltaTime;
        if (StayTimer < 0f)
        {
            // Lock ensures the fade starts once per Show, not on every step after the timer runs
            // out.
            if (!Lock)
            {
                Lock = true;
                Text.TweenForCG();
            }

            // Speed is in units per second. For example, a Speed of 50 moves the text up 1 unit
            // per step when the step is 0.02 s.
            transform.position += new Vector3(0f, Speed * Time.fixedDeltaTime, 0f);
        }
    }

    public void Show(string str, Color color, int size, float speed, float time, float stay)
    {
        Text.text = str;
        Text.color = color;
        Text.fontSize = size;
        Lock = false;
        Speed = speed;
        StayTimer = stay;
        TweenCG tweenCG = Text.CreateTweenCG(1f, 0f, time, true, true, Curve.EaseOutQuad);
        // Alpha is set to 1 so the text is fully visible while StayTimer counts down.
        tweenCG.CanvasGroup.alpha = 1f;
        tweenCG.AddEventOnetime(EventType.ForwardFinish, delegate { ManaReso.Save(gameObject, false); });
    }
}
