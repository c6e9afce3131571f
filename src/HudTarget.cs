/*
 * Each physics step, places this object at PosTra's main-camera screen position.
 */
using UnityEngine;
public class HudTarget : MonoBehaviour
{
	public Transform PosTra;
	private void FixedUpdate()
	{
		base.transform.position = Camera.main.WorldToScreenPoint(PosTra.position);
	}
}
