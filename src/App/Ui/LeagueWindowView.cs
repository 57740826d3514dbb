/*
 * View for the league info window. SetLeagueImageItem replaces whatever the image container holds
 * with the new item, and GetLeagueImageItem returns the first child or null. SetBar writes the
 * "current / needed" trophy text and scales the fill transform on x to the progress within the
 * league's range.
 */
using Lib.Ui;
using UnityEngine;
using TMPro;
using Lib.Ui.Comp;
using System;

namespace App.Ui
{
	public class LeagueWindowView : Window
	{
		[SerializeField] private TextMeshProUGUI leagueName;
		[SerializeField] private TextMeshProUGUI leagueNumber;
		[SerializeField] private Transform leagueImageContainer;
		[SerializeField] private CButton backBtn;
		[SerializeField] private Transform barFillTr;
		[SerializeField] private TextMeshProUGUI trophiesCounter;

		public override void Init(object param)
		{
			RectTransform rt = gameObject.GetComponent<RectTransform>();
			rt.offsetMin = Vector2.zero;
			rt.offsetMax = Vector2.zero;
			rt.localScale = Vector3.one;
			rt.localPosition = Vector3.zero;
		}

		public void SetCloseActions(Action action)
		{
			backBtn.onClick.RemoveAllListeners ();
			backBtn.onClick.AddListener(()=>
			{
				action();
			});
		}

		public void SetLeagueName(string name)
		{
			this.leagueName.text = name;
		}

		public void SetLeagueNumber(string number)
		{
			this.leagueNumber.text = number;
		}

		public void SetLeagueImageItem(GameObject imageItem)
		{
			if (leagueImageContainer.childCount != 0) {
				// Every existing child goes to DestroyGameObject before the new item is parented.
				foreach (Transform child in leagueImageContainer) {
					Root.Instance.Res.DestroyGameObject (child.gameObject);
				}
			}

			imageItem.transform.SetParent (leagueImageContainer);

			// Position and scale are reset after parenting so the item sits centered at its own
			// size.
			imageItem.transform.localPosition = Vector3.zero;

			imageItem.transform.localScale = Vector3.one;
		}

		public GameObject GetLeagueImageItem()
		{
			if (leagueImageContainer.childCount != 0) {
				return leagueImageContainer.GetChild (0).gameObject;
			}

			return null;
		}

		public void SetBar(int actualTrophies, int trophiesNeeded, int minLeagueTrophies)
		{
			trophiesCounter.text = String.Format ("{0} / {1}", TextUtils.GetNumberWithSpacing (actualTrophies), TextUtils.GetNumberWithSpacing (trophiesNeeded));

			Vector3 scale = barFillTr.localScale;

			// Progress within the league: with 150 trophies, a minimum of 100 and 300 needed, fill
			// is 50 / 200 = 0.25. If needed equals the minimum, float division gives infinity or
			// NaN instead of throwing.
			float fillAmount = (float)(actualTrophies - minLeagueTrophies) / (float)(trophiesNeeded - minLeagueTrophies);

			if (fillAmount > 0) 
			{
				// Any positive fill below 0.05 is raised to 0.05 (0.01 becomes 0.05) so a small
				// gain stays visible; zero or negative values are left as they are.
				fillAmount = System.Math.Max(fillAmount, 0.05f);
			}

			scale.x = fillAmount;
			barFillTr.localScale = scale;
		}
	}
}
