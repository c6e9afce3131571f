/*
 * A modal popup dialog with a title, a text label, an icon, and Cancel and Confirm buttons.
 * RegistImmed looks up these UI pieces once, stores them in static fields, and prepares open and
 * close tweens. Show then fills in or hides each piece, wires the buttons and plays the open
 * tweens, and Close plays them back. RegistImmed must have run before Show or Close, since both
 * use the static fields directly.
 */
using UnityEngine;
using UnityEngine.UI;
public class Bubble : Regist
{
    public static Text Tit;
    public static Text Lab;
    public static Image Icon;
    public static Button Cancel;
    public static Button Confirm;
    public static Transform Box;
    public static Transform Background;

    public override bool RegistImmed()
    {
        // If the base registration returns true, the lookups are skipped and true is passed up.
        if (base.RegistImmed())
        {
            return true;
        }

        Box = ManaReso.Get("K_Bubble0", true);
        Background = ManaReso.Get("K_Bubble", true);
        Tit = ManaReso.Get<Text>("K_Tit", true);
        Lab = ManaReso.Get<Text>("K_Lab", true);
        Icon = ManaReso.Get<Image>("K_Icon", true);
        Cancel = ManaReso.Get<Button>("K_Cancel", true);
        Confirm = ManaReso.Get<Button>("K_Confirm", true);
        // The box scales from zero to full size over 0.25 seconds. Show plays these tweens forward
        // and Close plays them backward.
        Box.CreateTweenScale(Vector3.zero, Vector3.one, 0.25f, false, true, Curve.EaseOutQuad, false);
        Background.CreateTweenGra(0f, 0.7058824f, 0.25f, false, true, Curve.EaseOutQuad, true);
        return false;
    }

    public static void Show(string tit = null, string lab = null, Sprite sprite = null, UnityEngine.Events.UnityAction confirmAction = null,
        UnityEngine.Events.UnityAction cancelAction = null, bool enableCancle = true)
    {
        ManaAudio.PlayClip(Clip.BubbleClip);
        Box.TweenForScale();
        Background.TweenForGra();
        // Each optional part is hidden when its argument is null or empty, so a reused dialog
        // never shows the previous call's content.
        if (string.IsNullOrEmpty(tit))
        {
            Tit.SetActive(active: false);
        }
        else
        {
            Tit.SetActive(active: true);
            Tit.text = tit;
        }

        if (string.IsNullOrEmpty(lab))
        {
            Lab.SetActive(active: false);
        }
        else
        {
            Lab.SetActive(active: true);
            Lab.text = lab;
        }

        if (sprite == null)
        {
            Icon.SetActive(active: false);
        }
        else
        {
            Icon.SetActive(active: true);
            Icon.sprite = sprite;
        }

        // With no callbacks at all, Cancel is hidden and Confirm only closes the dialog, acting as
        // a plain acknowledgement.
        if (cancelAction == null && confirmAction == null)
        {
            Cancel.SetActive(active: false);
            Confirm.SetButtonEvent(Close);
            return;
        }

        Cancel.SetActive(active: true);
        Cancel.SetButtonEvent(Close);
        Cancel.AddButtonEvent(delegate
        {
            ManaAudio.PlayClip(Clip.BtnClip);
        });
        if (cancelAction != null)
        {
            Cancel.AddButtonEvent(cancelAction);
        }
        else if (!enableCancle)
        {
            Cancel.SetActive(active: false);
        }

        Confirm.SetButtonEvent(Close);
        // This may be null when the caller passed only a cancelAction.
        Confirm.AddButtonEvent(confirmAction);
        Confirm.AddButtonEvent(delegate
        {
            ManaAudio.PlayClip(Clip.BtnClip);
        });
    }

    public static void Close()
    {
        Box.TweenBacScale();
        Background.TweenBacGra();
        ManaAudio.PlayClip(Clip.CloseClip);
    }
}
