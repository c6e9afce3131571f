/*
 * Diamond drop: after the shared click handling it adds 1 to 5 diamonds to Award.BonusDiamond and
 * shows the amount as floating HUD text.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DropDiamond : Drop {

    public override void OnPointerClick(PointerEventData eventData) {
        base.OnPointerClick(eventData);
        int diamond=UnityEngine.Random.Range(1,6);
        Award.BonusDiamond+=diamond;
        ManaReso.GetHudText("<(钻石)>+"+diamond,Color.white,90,transform,ManaReso.Get("D_HudParent"),true,7.5f,0.5f,0.5f);
    }
}
