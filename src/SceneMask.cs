/*
 * Drives a tutorial mask. SetArea gives the mask material radii and a centre, places and sizes a
 * collider over the target, and fades the TutorialMask sprite in. ClearArea zeroes all of these
 * and fades it out.
 */
using UnityEngine;
public class SceneMask : Regist
{
	public static Material Material;
	public static BoxCollider2D BoxCollider;
	public override bool RegistImmed()
	{
		if (base.RegistImmed())
		{
			return true;
		}
		base.enabled = true;
		Material = base.GetComponent<SpriteRenderer>().material;
		BoxCollider = ManaReso.Get<BoxCollider2D>("TutorialCollider", true);
		return false;
	}
	public static void SetArea(Transform tra, Vector3 screenPos, float radiusX, float radiusY)
	{
		Material.SetFloat("_RadiusX", radiusX);
		Material.SetFloat("_RadiusY", radiusY);
		// The Vector3 becomes a Vector4 with w set to 0.
		Material.SetVector("_Center", (Vector4)screenPos);
		BoxCollider.transform.SetX(tra.position.x);
		BoxCollider.transform.SetY(tra.position.y);
		// The collider scales the radii by 36 and 20. For example, radiusX 0.5 and radiusY 1 give
		// a size of 18 by 20.
		BoxCollider.size = new Vector2(36f * radiusX, 20f * radiusY);
		ManaReso.Get("TutorialMask", true).TweenForSr();
	}
	public static void ClearArea()
	{
		Material.SetFloat("_RadiusX", 0f);
		Material.SetFloat("_RadiusY", 0f);
		Material.SetVector("_Center", (Vector4)new Vector2(0f, 0f));
		BoxCollider.transform.SetX(0f);
		BoxCollider.transform.SetY(0f);
		BoxCollider.size = default(Vector2);
		ManaReso.Get("TutorialMask", true).TweenBacSr();
	}
}
