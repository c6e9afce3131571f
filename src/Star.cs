/*
 * Clickable star pickup moved by its Rigidbody2D: Initialize launches it upward with a random
 * sideways speed, and FixedUpdate stops it at its freeze height. After the static Time seconds it
 * fades out, and the fade's backward finish hands the object to ManaReso.Save and removes it from
 * ManaGarden.StarList. A click freezes it, subtracts the static CD from ManaCenter.MiniTimer,
 * shows a toast and starts the same fade.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Star : MonoBehaviour, IPointerClickHandler
{
    public Rigidbody2D Rigidbody_;
    public BoxCollider2D BoxCollider_;
    public SpriteRenderer SpriteRenderer_;
    public float
        SpeedY = 6,
        Timer,
        FreezeY;

    /// <summary>
    /// Shared by every star: Time is the lifetime in seconds and CD the seconds a click removes.
    /// This Time hides UnityEngine.Time inside the class, hence the qualified calls.
    /// </summary>
    public static float
        CD,
        Time;
    public Rigidbody2D Rigidbody
    {
        get
        {
            if (Rigidbody_ == null)
            {
                Rigidbody_ = GetComponent<Rigidbody2D>();
            }
            return Rigidbody_;
        }
        set
        {
            Rigidbody_ = value;
        }
    }

    public BoxCollider2D BoxCollider
    {
        get
        {
            if (BoxCollider_ == null)
            {
                BoxCollider_ = GetComponent<BoxCollider2D>();
            }
            return BoxCollider_;
        }
        set
        {
            BoxCollider_ = value;
        }
    }
    public SpriteRenderer SpriteRenderer
    {
        get
        {
            // The tweens are built only on first access, so later Initialize calls reuse them.
            if (SpriteRenderer_ == null)
            {
                SpriteRenderer_ = GetComponentInChildren<SpriteRenderer>();
                ExtensionAnim.CreateTweenScale(SpriteRenderer_, 0, 0.75f, 0.25f);
                var tweenSr = ExtensionAnim.CreateTweenSr(SpriteRenderer_, 0, 1, 0.25f, true);
                tweenSr.OnBackwardFinish = delegate
                {
                    ManaReso.Save(gameObject, false);
                    ManaGarden.StarList.Remove(this);
                };
            }
            return SpriteRenderer_;
        }
        set
        {
            SpriteRenderer_ = value;
        }
    }
    public void FixedUpdate()
    {
        Timer += UnityEngine.Time.fixedDeltaTime;
        if (Timer >= Time)
        {
            Timer = 0;
            ExtensionAnim.TweenBacSr(SpriteRenderer);
        }
        // Making the body kinematic keeps gravity from moving it further once it is 0.1 below
        // FreezeY.
        if (transform.position.y <= FreezeY - 0.1f)
        {
            Rigidbody.velocity = default(Vector2);
            Rigidbody.isKinematic = true;
        }
    }
    public void Initialize(float freezY)
    {
        ManaAudio.PlayClip(Clip.BubbleClip);
        // Sideways speed is 1.5 to 3 in either direction with equal chance; vertical speed is
        // SpeedY.
        float speedX = Mathf.Lerp(1.5f, 3, UnityEngine.Random.Range(0f, 1f));
        if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
        {
            speedX = -speedX;
        }
        Rigidbody.velocity = new Vector2(speedX, SpeedY);
        Rigidbody.isKinematic = false;
        BoxCollider.enabled = true;
        Timer = 0;
        FreezeY = freezY;
        ExtensionAnim.GetTweenSr(SpriteRenderer).InDestination = true;
        ExtensionAnim.GetTweenScale(SpriteRenderer).InOrigin = true;
        ExtensionAnim.TweenForScale(SpriteRenderer);
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        ManaAudio.PlayClip(Clip.CurrentClip);
        Rigidbody.velocity = default(Vector2);
        Rigidbody.isKinematic = true;
        // Disabling the collider stops further clicks during the fade.
        BoxCollider.enabled = false;
        ManaInfo.Show(Language.GetStr("Object", "Star") + CD.ToString("0") + Auxiliary.GetUnit((int)CD, Unit.Second));
        ManaCenter.MiniTimer -= CD;
        ExtensionAnim.TweenBacSr(SpriteRenderer);
    }
}
