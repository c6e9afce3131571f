/*
 * Drives tutorial highlighting and the click handling for one tutorial screen. HightScene marks a
 * world object through SetArea and aims the screen-space arrow at it. HightScreen raises a UI
 * element above the mask by overriding its Canvas sorting, sets MaskLock and records the element
 * in HighLightList. HightDisable undoes this, either for every recorded element (also fading the
 * mask and arrow and clearing the area) or for one index. MaskLock decides whether SetArea and
 * ClearArea write to the shared Material or delegate to SceneMask.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;


public class Tutorial : Regist, IPointerClickHandler
{
	/// <summary>
	/// Elements raised by HightScreen, kept so HightDisable can strip their Canvas and
	/// GraphicRaycaster again.
	/// </summary>
	public static List<Transform> HighLightList = new List<Transform>();
	/// <summary>
	/// True from HightScreen until the full HightDisable; while true, area changes go to Material
	/// instead of SceneMask.
	/// </summary>
	public static bool MaskLock;
	/// <summary>
	/// Nothing in this class assigns Material or Arrow, so both must be set before any highlight
	/// call.
	/// </summary>
	public static Material Material;
	public static Transform Arrow;

	public static void HightScene (float radiusX, float radiusY, Transform arrowPos, Transform target)
	{
		SetArea(target, radiusX, radiusY);
		PointScene(arrowPos.position, target);
	}

	/// <summary>
	/// Same as the first overload, except the arrow aims at targetPos while the area stays centred
	/// on target.
	/// </summary>
	public static void HightScene (float radiusX, float radiusY, Transform arrowPos, Transform targetPos, Transform target)
	{
		SetArea(target, radiusX, radiusY);
		PointScene(arrowPos.position, targetPos);
	}

	public static void HightScreen (Transform arrowPos, Transform target)
	{
		target.AddComponent<GraphicRaycaster>();
		// The result is used without a null check, so target must already carry a Canvas.
		Canvas canvas = target.GetComponent<Canvas>();
		canvas.overrideSorting = true;
		canvas.sortingOrder = 1;
		// Setting this here makes any later SetArea call write to Material rather than SceneMask.
		MaskLock = true;
		PointScreen(arrowPos.position, target);
		ManaReso.Get("N_Mask", true).TweenForGra();
		HighLightList.Add(target);
	}

	public static void HightScreen (Transform arrowPos, Transform targetPos, Transform target)
	{
		target.AddComponent<GraphicRaycaster>();
		Canvas canvas = target.GetComponent<Canvas>();
		canvas.overrideSorting = true;
		canvas.sortingOrder = 1;
		MaskLock = true;
		PointScreen(arrowPos.position, targetPos);
		ManaReso.Get("N_Mask", true).TweenForGra();
		HighLightList.Add(target);
	}

	public static void HightDisable ()
	{
		for (int i = 0; i < HighLightList.Count; i++)
		{
			// Unity's Destroy is deferred to the end of the frame, so sorting is switched off
			// immediately rather than waiting for the Canvas to go.
			HighLightList[i].GetComponent<Canvas>().overrideSorting = false;
			Destroy(HighLightList[i].GetComponent<GraphicRaycaster>());
			Destroy(HighLightList[i].GetComponent<Canvas>());
		}
		// The list is replaced with a new one, so any reference held to the old list keeps the old
		// entries.
		HighLightList = new List<Transform>();
		ManaReso.Get("N_Mask", true).TweenBacGra();
		ManaReso.Get("N_Arrow", true).TweenBacCG();
		ClearArea();
		MaskLock = false;
	}

	public static void HightDisable (int index, bool hideArrow)
	{
		// An out-of-range index throws; RemoveAt shifts later entries down by one, so stored
		// indices go stale.
		HighLightList[index].GetComponent<Canvas>().overrideSorting = false;
		Destroy(HighLightList[index].GetComponent<GraphicRaycaster>());
		Destroy(HighLightList[index].GetComponent<Canvas>());
		HighLightList.RemoveAt(index);
		if (hideArrow)
		{
			ManaReso.Get("N_Arrow", true).TweenBacCG();
		}
	}

	public static void SetArea (Transform tra, float radiusX, float radiusY)
	{
		Vector3 trapoint = Camera.main.WorldToScreenPoint(tra.position);
		// Converts pixels to screen fractions, e.g. on 1920x1080 a point at (960, 540) becomes
		// (0.5, 0.5, 0).
		trapoint = new Vector3(trapoint.x / Screen.width, trapoint.y / Screen.height, 0);
		if (MaskLock)
		{
			Material.SetFloat("_RadiusX", radiusX);
			Material.SetFloat("_RadiusY", radiusY);
			Material.SetVector ("_Center", trapoint);
		}
		else
		{
			SceneMask.SetArea(tra, trapoint, radiusX, radiusY);
		}
	}

	public static void ClearArea ()
	{
		if (MaskLock)
		{
			Material.SetFloat("_RadiusX", 0);
			Material.SetFloat("_RadiusY", 0);
			// The Vector2 converts to a Vector4 with zero z and w.
			Material.SetVector("_Center", new Vector2(0, 0));
		}
		else
		{
			SceneMask.ClearArea();
		}
	}

	public static void PointScene (Vector3 pos, Transform tra)
	{
		Vector3 trapoint = Camera.main.WorldToScreenPoint(tra.position);
		// Both points are in screen pixels, so the arrow sits at pos on screen and its x-axis
		// points at the target.
		pos = Camera.main.WorldToScreenPoint(pos);
		Arrow.position = pos;
		Arrow.right = trapoint - Arrow.position;
		Arrow.TweenForCG();
	}

	public static void PointScreen (Vector3 pos, Transform tra)
	{
		// Positions are used as given, with no camera conversion.
		Arrow.position = pos;
		Arrow.right = tra.position - Arrow.position;
		Arrow.TweenForCG();
	}

	#region 交互

	public void OnPointerClick(PointerEventData eventData)
	{
		ManaAudio.PlayClip(Clip.BtnClip);
		if (eventData.rawPointerPress.name == "PlayerBk1")
		{
			// The offset is the clicked card's negated x with y zeroed, e.g. a card at x = 3 gives
			// (-3, 0, z). All three cards receive the same offset so they move together.
			Vector3 offset = ManaReso.Get("PlayerBk1", true).position;
			offset.x = -offset.x;
			offset.y = 0;
			ManaReso.Get("PlayerBk1", true).MoveOffset2D(offset, 1, false, Curve.EaseOutQuad);
			ManaReso.Get("PlayerBk2", true).MoveOffset2D(offset, 1, false, Curve.EaseOutQuad);
			ManaReso.Get("PlayerBk3", true).MoveOffset2D(offset, 1, false, Curve.EaseOutQuad);
			ManaReso.Get("PlayerBk1", true).TweenForScale();
			ManaReso.Get("PlayerBk2", true).TweenBacScale();
			ManaReso.Get("PlayerBk3", true).TweenBacScale();
			// The cards map Bk1 to Brown, Bk2 to Blond and Bk3 to Pink, and only the chosen
			// character scales forward.
			ManaPlayer.PlayerPink.TweenBacScale();
			ManaPlayer.PlayerBlond.TweenBacScale();
			ManaPlayer.PlayerBrown.TweenForScale();
			ManaPlayer.SelePlayer = "PlayerBrown";
			ManaPlayer.SeleTra = ManaPlayer.PlayerBrown;
		}
		else if (eventData.rawPointerPress.name == "PlayerBk2")
		{
			Vector3 offset = ManaReso.Get("PlayerBk2", true).position;
			offset.x = -offset.x;
			offset.y = 0;
			ManaReso.Get("PlayerBk1", true).MoveOffset2D(offset, 1, false, Curve.EaseOutQuad);
			ManaReso.Get("PlayerBk2", true).MoveOffset2D(offset, 1, false, Curve.EaseOutQuad);
			ManaReso.Get("PlayerBk3", true).MoveOffset2D(offset, 1, false, Curve.EaseOutQuad);
			ManaReso.Get("PlayerBk2", true).TweenForScale();
			ManaReso.Get("PlayerBk1", true).TweenBacScale();
			ManaReso.Get("PlayerBk3", true).TweenBacScale();
			ManaPlayer.PlayerPink.TweenBacScale();
			ManaPlayer.PlayerBlond.TweenForScale();
			ManaPlayer.PlayerBrown.TweenBacScale();
			ManaPlayer.SeleTra = ManaPlayer.PlayerBlond;
			ManaPlayer.SelePlayer = "PlayerBlond";
		}
		else if (eventData.rawPointerPress.name == "PlayerBk3")
		{
			Vector3 offset = ManaReso.Get("PlayerBk3", true).position;
			offset.x = -offset.x;
			offset.y = 0;
			ManaReso.Get("PlayerBk1", true).MoveOffset2D(offset, 1, false, Curve.EaseOutQuad);
			ManaReso.Get("PlayerBk2", true).MoveOffset2D(offset, 1, false, Curve.EaseOutQuad);
			ManaReso.Get("PlayerBk3", true).MoveOffset2D(offset, 1, false, Curve.EaseOutQuad);
			ManaReso.Get("PlayerBk3", true).TweenForScale();
			ManaReso.Get("PlayerBk1", true).TweenBacScale();
			ManaReso.Get("PlayerBk2", true).TweenBacScale();
			ManaPlayer.PlayerPink.TweenForScale();
			ManaPlayer.PlayerBlond.TweenBacScale();
			ManaPlayer.PlayerBrown.TweenBacScale();
			ManaPlayer.SeleTra = ManaPlayer.PlayerPink;
			ManaPlayer.SelePlayer = "PlayerPink";
		}
		else if (eventData.rawPointerPress.name == "TutorialCollider" && ManaTutorial.TutorialIndexA == 4)
		{
			ManaTutorial.EndA4();
		}
	}

	#endregion
}
