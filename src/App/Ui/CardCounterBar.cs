/*
 * Shows a card's upgrade progress as a have/need counter with a fill bar, or as a maxed label once
 * no further upgrade applies. SetValues sets the numbers, the bar and which colour set of objects
 * is active. The two coroutines animate the counter down after a consume or up after an add, both
 * over consumeBarTime divided by SpeedCoef. PlayForUpgradeAnims turns on the upgrade animators
 * and, when CanPlayLvlUpFade is set, arms lvlUpTxtTimer. Update then cross-fades the counter text
 * with the level-up text in a repeating cycle until the timer goes back to -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
	public class CardCounterBar : MonoBehaviour
	{
		[SerializeField]
		private Text haveTxt;
		
		[SerializeField]
		private Text needTxt;
		
		[SerializeField]
		private Text slashTxt;
		
		[SerializeField]
		private Text maxedTxt;

		[SerializeField]
		private Text lvlUpTxt;

		
		[SerializeField]
		private Transform fillBar;
		
		[SerializeField]
		private GameObject Arrow;

		[SerializeField]
		private List<Animator> ForUpgradeAnimators;

		[SerializeField]
		private Transform cardCounterParticlesTr;
		
		/// <summary>
		/// Last values given to SetValues. needValue is the target the add animation measures
		/// against and the starting number of the consume countdown.
		/// </summary>
		private int haveValue;
		private int needValue;

		[NonSerialized]
		public bool CanPlayLvlUpFade;

		private float consumeBarTime;

		[SerializeField]
		private float fadeLvlUpTxtDuration = 0.4f;

		[SerializeField]
		private float waitLvlUpTxtDuration = 1f;

		[SerializeField]
		private float waitCounterTxtDuration = 5f;

		/// <summary>
		/// -1 means no fade cycle is running. Otherwise it holds the Time.time at which the current
		/// or next fade phase starts.
		/// </summary>
		private float lvlUpTxtTimer = -1f;

		/// <summary>
		/// When true, the next phase fades the level-up text in and the counter out. It flips after
		/// each completed phase.
		/// </summary>
		private bool fadeInTxt = true;

		public float SpeedCoef = 1f;
		
		/// <summary>
		/// Real duration of the bar animations; for example, consumeBarTime 2 with SpeedCoef 2
		/// gives 1 second.
		/// </summary>
		private float scaledBarTime { get { return consumeBarTime / SpeedCoef; } }

		public List<ModeVisualDef> modeDefs;
		private Mode mode;

		public void SetToMax()
		{
			haveTxt.enabled = false;
			slashTxt.enabled = false;
			needTxt.enabled = false;
			lvlUpTxt.enabled = false;

			maxedTxt.enabled = true;
			Arrow.SetActive(false);

			// Stops Update's cross-fade, so the hidden texts keep whatever alpha they last had.
			lvlUpTxtTimer = -1f;
		}
		
		public void ShowConsumesParticles(bool show)
		{
			cardCounterParticlesTr.gameObject.SetActive(show);
		}
		
		public void SetValues(int have, int need)
		{
			Arrow.SetActive(true);

			haveTxt.enabled = true;
			slashTxt.enabled = true;
			needTxt.enabled = true;

			maxedTxt.enabled = false;
			lvlUpTxt.enabled = false;

			haveValue = have;
			needValue = need;

			SetTxtAplha(haveTxt, 1f);
			SetTxtAplha(slashTxt, 1f);
			SetTxtAplha(needTxt, 1f);
			SetTxtAplha(lvlUpTxt, 1f);
			
			haveTxt.text = have.ToString();
			needTxt.text = need.ToString();

			SetBarCounter(have, need);
			// Golden once have reaches need: 10/10 and 12/10 are golden, 9/10 is blue.
			SetColorMode(have >= need ? Mode.Golden : Mode.Blue);
		}
		
		/// <summary>
		/// Activates the objects of each def whose Mode matches and deactivates the rest. An object
		/// listed in several defs ends in the state set by the last of them.
		/// </summary>
		private void SetColorMode(Mode mode)
		{
			foreach(var def in modeDefs)
			{
				var m = def;
				m.ActiveGos.ForEach(x => x.SetActive(m.Mode == mode));
			}
		}
		
		public void Show ()
		{
			gameObject.SetActive(true);
		}

		public void Hide ()
		{
			gameObject.SetActive(false);
		}
		
		private void SetBarCounter(float value01)
		{
			Vector3 scale = fillBar.transform.localScale;
			scale.x = value01;
			fillBar.transform.localScale = scale;
		}
		
		private void SetBarCounter(int have, int need)
		{
			Vector3 scale = fillBar.transform.localScale;
			// Clamped so an overfull count still shows a full bar: have 15, need 10 gives 1, and
			// have 5, need 10 gives 0.5.
			scale.x = Math.Min(1f, (float)have / (float)need);
			fillBar.transform.localScale = scale;
		}

		public void PlayForUpgradeAnims(bool animate = true)
		{
			foreach(var anim in ForUpgradeAnimators)
			{
				anim.enabled = animate;
			}	
			
			if(CanPlayLvlUpFade)
			{
				lvlUpTxt.enabled = animate;
				// Arming the timer at the current time starts the fade on the first later frame,
				// because Update needs Time.time to be strictly greater.
				lvlUpTxtTimer = animate ? Time.time : -1f;

				// When stopping, the counter texts go back to full alpha, since the fade may have
				// left them partly transparent.
				if(!animate)
				{
					SetTxtAplha(haveTxt, 1f);
					SetTxtAplha(slashTxt, 1f);
					SetTxtAplha(needTxt, 1f);
				}
			}
		}
		
		/// <summary>
		/// Counts the shown number down from needValue to 0 and drains the bar from full to empty
		/// over scaledBarTime, one step per frame. For example, with need 10 and 1 second, after
		/// 0.25 s it shows (int)7.5 = 7 with the bar at 0.75.
		/// </summary>
		public IEnumerator ConsumeCoroutineAnim(float time)
		{
			consumeBarTime = time;
			
			var startTime = Time.time;
			var startNeedValue = needValue;

			while(true)
			{
				var percentage = Math.Min((Time.time - startTime) / scaledBarTime, 1f);

				int animValue = (int)(startNeedValue * (1f - percentage));
				haveTxt.text = animValue.ToString();
				
				SetBarCounter(1f - percentage);

				// Exact comparison holds because Math.Min returns exactly 1f once the elapsed time
				// reaches scaledBarTime, so the last frame shows 0 and an empty bar.
				if(percentage == 1f)
					break;
				
				yield return 0;
			}
		}
		
		/// <summary>
		/// After delay, counts the shown value up from have to have + add over scaledBarTime, the
		/// bar and colour mode following it.
		/// </summary>
		public IEnumerator AddCoroutineAnim(float delay, float time, int have, int add)
		{
			yield return new WaitForSeconds(delay);
			consumeBarTime = time;

			var startTime = Time.time;

			while(true)
			{
				var percentage = Math.Min((Time.time - startTime) / scaledBarTime, 1f);

				// Truncates the added part: have 3, add 10 at 45% shows 3 + 4 = 7. The colour
				// flips to golden on the frame animValue reaches needValue.
				int animValue = have + (int)(add * percentage);
				haveTxt.text = animValue.ToString();

				SetBarCounter(animValue, needValue);
				SetColorMode(animValue >= needValue ? Mode.Golden : Mode.Blue);

				if(percentage == 1f)
					break;

				yield return 0;
			}
		}

		/// <summary>
		/// Color is a struct, so it is copied, changed and assigned back.
		/// </summary>
		private void SetTxtAplha(Text txt, float alpha)
		{
			var lvlUpTxtColor = txt.color;
			lvlUpTxtColor.a = alpha;
			txt.color = lvlUpTxtColor;
		}

		private void Update()
		{
			if(CanPlayLvlUpFade && lvlUpTxtTimer != -1f && Time.time > lvlUpTxtTimer)
			{
				// With fadeLvlUpTxtDuration 0.4, the frame at 0.2 s into a phase gives t = 0.5, so
				// both sides are at half alpha.
				var t = (Time.time - lvlUpTxtTimer) / fadeLvlUpTxtDuration;
				var txtAlpha01 = fadeInTxt ? (1f - t) : t;
				var lvlUpTxtAlpha01 = fadeInTxt ? t : (1f - t);

				SetTxtAplha(haveTxt, txtAlpha01);
				SetTxtAplha(slashTxt, txtAlpha01);
				SetTxtAplha(needTxt, txtAlpha01);

				SetTxtAplha(lvlUpTxt, lvlUpTxtAlpha01);

				if(t >= 1f)
				{
					// After a fade-in, the level-up text holds for waitLvlUpTxtDuration before
					// fading back. After a fade-out, the counter holds for waitCounterTxtDuration.
					// With the defaults the cycle is 0.4 s fade, 1 s hold, 0.4 s fade, 5 s hold,
					// then repeat.
					lvlUpTxtTimer = Time.time + (fadeInTxt ? waitLvlUpTxtDuration : waitCounterTxtDuration);
					fadeInTxt = !fadeInTxt;
				}
			}
		}

		public enum Mode
		{
			Blue,
			Golden
		}

		[Serializable]
		public class ModeVisualDef
		{
			public Mode Mode;
			public List<GameObject> ActiveGos;
		}
	}
}
