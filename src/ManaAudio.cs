/*
 * Loads the sound-effect clips and a music prefab, assigns three AudioSources to effect, mini-game
 * and theme roles, and plays effects or loops music under two global on/off flags. RegistValueA
 * reads the clips loaded by Instantiate and the sources set by RegistReference, so both must run
 * before it. Effects go through PlayClip by enum key, while each music track is restarted by its
 * own Loop coroutine.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

#region ManaAudio class

public class ManaAudio : Regist
{
		#region Field

		/// <summary>
		/// Audio gates the one-shot effects in PlayClip; Music gates both music sources, their Loop
		/// restarts and the tween start callbacks.
		/// </summary>
		public static bool Audio = true;
		public static bool Music = true;

		public static Coroutine CoroTheme;
		public static Coroutine CoroMiniGame;

		/// <summary>
		/// Filled with Add in RegistValueA, so running that method twice throws on the duplicate
		/// keys.
		/// </summary>
		public static Dictionary<Clip, AudioClip> ClipDic = new Dictionary<Clip, AudioClip> ();

		public static new ManaAudio Instance;

		public static AudioClip BtnClip, SkillClip, ErrorClip, DropClip, CloseClip, FlowerClip, BubbleClip, CurrentClip, MiniEndClip;
		public static AudioSource MusicClip, MusicMini, MusicTheme;

		#endregion

		#region RegistFunc

		public override void Instantiate ()
		{
				#region Load

				BtnClip = ManaReso.Load<AudioClip> ("BtnClip", Folder.Audio);
				SkillClip = ManaReso.Load<AudioClip> ("SkillClip", Folder.Audio);
				ErrorClip = ManaReso.Load<AudioClip> ("ErrorClip", Folder.Audio);
				DropClip = ManaReso.Load<AudioClip> ("DropClip", Folder.Audio);
				CloseClip = ManaReso.Load<AudioClip> ("CloseClip", Folder.Audio);
				FlowerClip = ManaReso.Load<AudioClip> ("FlowerClip", Folder.Audio);
				BubbleClip = ManaReso.Load<AudioClip> ("BubbleClip", Folder.Audio);
				CurrentClip = ManaReso.Load<AudioClip> ("CurrentClip", Folder.Audio);
				MiniEndClip = ManaReso.Load<AudioClip> ("MiniEndClip", Folder.Audio);

				#endregion

				#region Get

				ManaReso.Get ("Music", Folder.Audio, true, transform, true, ObjType.Music);

				#endregion
		}

		public override void RegistValueA ()
		{
				#region Field

				Instance = this;

				#endregion

				#region ClipList

				ClipDic.Add (Clip.BtnClip, BtnClip);
				ClipDic.Add (Clip.SkillClip, SkillClip);
				ClipDic.Add (Clip.ErrorClip, ErrorClip);
				ClipDic.Add (Clip.DropClip, DropClip);
				ClipDic.Add (Clip.CloseClip, CloseClip);
				ClipDic.Add (Clip.FlowerClip, FlowerClip);
				ClipDic.Add (Clip.BubbleClip, BubbleClip);
				ClipDic.Add (Clip.CurrentClip, CurrentClip);
				ClipDic.Add (Clip.MiniEndClip, MiniEndClip);

				#endregion

				#region Tween

				// When Music is on, the forward start plays the mini-game source and starts its
				// Loop. The backward start only stops the coroutine, so the track is no longer
				// restarted once it ends.
				var tweenAudio = ExtensionAnim.CreateTweenAudio (MusicMini, 1f, 2f, true, true, Curve.EaseOutQuad);
				tweenAudio.OnForwardStart += () =>
				{
						if (Music) {
								MusicMini.Play ();
								CoroMiniGame = StartCoroutine (Loop (MusicMini));
						}
				};
				tweenAudio.OnBackwardStart += () =>
				{
						if (CoroMiniGame != null) {
								StopCoroutine (CoroMiniGame);
						}
				};

				tweenAudio = ExtensionAnim.CreateTweenAudio (MusicTheme, 1f, 2f, true, true, Curve.EaseOutQuad);
				tweenAudio.OnForwardStart += () =>
				{
						if (Music) {
								MusicTheme.Play ();
								CoroTheme = StartCoroutine (Loop (MusicTheme));
						}
				};
				tweenAudio.OnBackwardStart += () =>
				{
						if (CoroTheme != null) {
								StopCoroutine (CoroTheme);
						}
				};

				ExtensionAnim.TweenForAudio (MusicTheme);

				#endregion
		}

		public override void RegistReference ()
		{
				// Needs at least three sources in this order: index 0 is the theme, 1 the
				// mini-game and 2 the effects source.
				AudioSource [] AS = ManaReso.Gets<AudioSource> ("Music");

				MusicClip = AS [2];
				MusicMini = AS [1];
				MusicTheme = AS [0];
		}

		#endregion

		#region Func

		public static void PlayClip (Clip clip)
		{
				// A clip with no ClipDic entry throws KeyNotFoundException.
				if (Audio) {
						MusicClip.PlayOneShot (ClipDic [clip]);
				}
		}

		/// <summary>
		/// Pause and UnPause keep the playback position, so switching music back on resumes the
		/// track instead of restarting it. The On and Off indicator objects are swapped to match.
		/// </summary>
		public void MusicSwitch ()
		{
				if (Music) {
						Music = false;
						ManaReso.SetActive ("L_MusicOn", false);
						ManaReso.SetActive ("L_MusicOff", true);
						MusicMini.Pause ();
						MusicTheme.Pause ();
				} else {
						Music = true;
						ManaReso.SetActive ("L_MusicOn", true);
						ManaReso.SetActive ("L_MusicOff", false);
						MusicMini.UnPause ();
						MusicTheme.UnPause ();
				}
		}

		/// <summary>
		/// Only the flag and indicators change; an effect already playing runs to its end.
		/// </summary>
		public void AudioSwitch ()
		{
				if (Audio) {
						Audio = false;
						ManaReso.SetActive ("L_AudioOn", false);
						ManaReso.SetActive ("L_AudioOff", true);
				} else {
						Audio = true;
						ManaReso.SetActive ("L_AudioOn", true);
						ManaReso.SetActive ("L_AudioOff", false);
				}
		}

		#endregion

		#region IEnumerator

		public IEnumerator Loop (AudioSource audioSource)
		{
				// Polls once per frame and restarts the source only after it has stopped while the
				// app is in the foreground, the source is enabled and music is on.
				while (true) {
						yield return null;
						if (ManaCenter.Background) {
								continue;
						}
						if (!audioSource.enabled) {
								continue;
						}
						if (audioSource.isPlaying) {
								continue;
						}
						if (!Music) {
								continue;
						}
						// For example, a track ending at 10s is played again at about 11.5s; Music
						// is checked again because the flag can be switched off during the wait.
						yield return new WaitForSeconds (1.5f);
						if (Music) audioSource.Play ();
				}
		}

		#endregion
}

#endregion
