/*
 * Gold drop: after the shared click handling it evaluates CoinFml, adds the coins to
 * Award.BonusCoin and shows them as HUD text.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DropGold :Drop {

    public static string CoinFml;

    public override void OnPointerClick(PointerEventData eventData) {
        base.OnPointerClick(eventData);
        // A level below 1 is passed as 1, and the formula result is rounded up.
        int coin=Mathf.CeilToInt((float)Auxiliary.FmlParse(CoinFml,
            "l",Mathf.Clamp(ManaCenter.Level,1,float.PositiveInfinity).ToString(),
            "r",UnityEngine.Random.Range(0f,1f).ToString()
        ));
        Award.BonusCoin+=coin;
        ManaReso.GetHudText("<(金币)>+"+coin,Color.white,90,transform,ManaReso.Get("D_HudParent"),true,7.5f,0.5f,0.5f);
    }
}
