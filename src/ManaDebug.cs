/*
 * Adds each message as a new line on an on-screen Text found through ManaReso, and does nothing
 * when it is absent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManaDebug
{
	public static Text Lab
	{
		get
		{
			if (Lab_ == null)
				Lab = ManaReso.Get<Text>("E_ScrrLab", false);
			return Lab_;
		}
		set
		{
			Lab_ = value;
		}
	}
	private static Text Lab_;
	public static void Log(string message)
	{
		if (Lab == null)
			return;
		Lab.text += "\n" + message;
	}
}
