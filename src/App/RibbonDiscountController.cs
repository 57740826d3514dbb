/*
 * Shows a discounted price with an optional countdown to a Unix-seconds end time, refreshed by the
 * UI manager's timer tick. Awake subscribes to the tick and OnDestroy unsubscribes; Init sets the
 * price, icon and end time, and the end callback fires once when the time runs out.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

namespace App
{
	namespace Ui
	{
		public class RibbonDiscountController : MonoBehaviour
		{
			[SerializeField]
			private TextMeshProUGUI lblPrice;

			[SerializeField]
			private TextMeshProUGUI lblTime;

			[SerializeField]
			private Image imgIcon;

			[SerializeField]
			private GameObject pnlTime;

			private long timeStamp;

			private Action onDiscountEnd;

			/// <summary>
			/// Cleared once the countdown reaches zero, so the end callback fires only once; Init
			/// does not reset it.
			/// </summary>
			private bool canRefresh;


			private void Awake()
			{
				canRefresh = true;

				Root.Instance.UiManager.OnTimerTick += OnTimeTick;
			}


			public void Init(int price, Sprite icon, long time = 0, Action onEnd = null)
			{
				timeStamp = time;
				onDiscountEnd = onEnd;

				lblPrice.text = price.ToString();

				if(icon != null)
				{
					imgIcon.sprite = icon;
				}

				if(pnlTime != null)
				{
					pnlTime.SetActive(timeStamp > 0);
				}

				OnTimeTick();
			}


			//Called from UiManager
			private void OnTimeTick()
			{
				// A zero timestamp means there is no countdown, so the label is never updated and
				// the end callback never fires.
				if(gameObject.activeInHierarchy && timeStamp > 0 && lblTime != null && canRefresh)
				{
					long timeLeft = timeStamp - TimeUtils.UnixTimeNow();
					string lblTime = TimeUtils.FormatTime(timeLeft);

					this.lblTime.text = lblTime;

					if(timeLeft <= 0)
					{
						canRefresh = false;

						if(onDiscountEnd != null)
						{
							onDiscountEnd.Invoke();
						}
					}
				}
			}


			private void OnDestroy()
			{
				if(!Root.IsQuitting)
				{
					Root.Instance.UiManager.OnTimerTick -= OnTimeTick;
				}
			}
		}
	}
}
