/*
 * Shared colours built from 0–255 channel values, and a gray material that is loaded on every
 * access.
 */
using UnityEngine;
public class Shortcut
{
	public static Color Orange = new Color(233f / 255f, 63f / 255f, 20f / 255f, 1f);
	public static Color LightGray = new Color(165f / 255f, 192f / 255f, 200f / 255f, 1f);
	public static Material GrayMat => ManaReso.Load<Material>("GrayMat", Folder.UI, ObjType.Null);
}
