/*
 * Falling pickup: ResetStatus arms it with a random speed, FixedUpdate moves it down and retires
 * it after 5 s, and a click or that timeout plays the outgoing tweens, turns off the collider and
 * takes it out of ManaMiniGame.DropList. Once the scale tween built in RegistImmed finishes
 * forward, the drop is handed to ManaReso.Save.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Drop : Regist,IPointerClickHandler {

    public float Timer;
    public float Speed;

    public bool MoveLock;

    public override bool RegistImmed() {
        if(base.RegistImmed())
            return true;
        this.enabled=true;
        ExtensionAnim.CreateTweenSr(transform,1,0,0.25f);
        // Scale runs 0.8 to 1.2 over 0.25 s, starting from the 0.8 that ResetStatus sets.
        TweenRoot root=ExtensionAnim.CreateTweenScale(transform,0.8f,1.2f,0.25f);
        root.OnForwardFinish+=()=>{
            ManaReso.Save(this);
        };
        return false;
    }

    public void Retrieve() {
        MoveLock=false;
        ExtensionAnim.TweenForSr(transform);
        ExtensionAnim.TweenForScale(transform);
        ExtensionCollider.SetCollider(transform,false);
    }

    public void ResetStatus() {
        MoveLock=true;
        Timer=0;
        Speed=UnityEngine.Random.Range(3f,5f);
        transform.localScale=new Vector3(0.8f,0.8f,0.8f);
        ExtensionCollider.SetCollider(transform,true);
        ExtensionAnim.GetTweenSr(transform).InOrigin=true;
    }

    public void FixedUpdate() {
        if(!ManaMiniGame.Pause) {
            Timer+=Time.fixedDeltaTime;
            if(Timer>5f) {
                Retrieve();
                ManaMiniGame.DropList.Remove(this);
            }
        }

        // MoveLock true means the drop falls; pause freezes both the timer and the motion.
        if(MoveLock&&!ManaMiniGame.Pause) {
            transform.Translate(Vector3.down*Time.fixedDeltaTime*Speed);
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData) {

        ManaAudio.PlayClip(Clip.CurrentClip);
        MoveLock=false;
        ExtensionAnim.TweenForSr(transform);
        ExtensionAnim.TweenForScale(transform);
        ExtensionCollider.SetCollider(transform,false);
        ManaMiniGame.DropList.Remove(this);
    }
}
