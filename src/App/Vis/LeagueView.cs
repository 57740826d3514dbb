/*
 * Presents one league section: name, number, trophy range, a fading-in league image, a container
 * for leaderboard rows, and a fold arrow that turns 0° when open and 180° when closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Ui;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Vis
{
	public class LeagueView : MonoBehaviour
	{
		[SerializeField] private Image bg;
		[SerializeField] private Image image;
		[SerializeField] private TextMeshProUGUI name;
		[SerializeField] private TextMeshProUGUI trophiesInterval;
		[SerializeField] private TextMeshProUGUI leagueNumber;
		[SerializeField] private Transform container;
		[SerializeField] private Transform arrow;
		[SerializeField] private List<Color> colors;

		private const float ArrowTurnTime = 0.2f;

		private bool visibleInParent = true;

		public void SetName(String leagueName)
		{
			name.text = leagueName;
		}

		public void SetLeagueNumber(String leagueNumberWithText)
		{
			leagueNumber.text = leagueNumberWithText;
		}

		public void SetColorIndex(int index)
		{
			// index must be a valid position in colors. LeagueController only passes 0 or 1.
			bg.color = colors[index];
		}

		public IEnumerator SetImage(Sprite leagueImage)
		{
			image.sprite = leagueImage;
			// Fades the image's alpha from 0 to 1 over 0.1s after the sprite is set.
			yield return StartCoroutine(Lib.Vis.Utils.LerpWithEase(0, 1, 0.1f, alpha =>
			{
				Color color = image.color;
				color.a = alpha;
				image.color = color;
			}));
		}

		public void SetTrophies(String trophies)
		{
			trophiesInterval.text = trophies;
		}

		public void AddItem(GameObject item)
		{
			item.transform.SetParent(container);
			item.transform.localScale = Vector3.one;
		}

		public void Open()
		{
			StartCoroutine(TurnArrowCoroutine(0, ArrowTurnTime));
		}

		public void Close()
		{
			StartCoroutine(TurnArrowCoroutine(180, ArrowTurnTime));
		}

		private void SetArrowRotation(float rot)
		{
			arrow.transform.localEulerAngles = new Vector3(0f, 0f, rot);
		}

		private IEnumerator AnimateAddingLeaderboardItems(List<LeaderboardItem> items)
		{
			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i];
				item.transform.SetParent(container);
				item.transform.localScale = Vector3.one;
				// A zero-second wait still yields, so rows are parented one per frame.
				yield return new WaitForSeconds(0f);
			}
		}

		private IEnumerator TurnArrowCoroutine(float dstAngle, float time)
		{
			float startTime = Time.time;
			while (true)
			{
				// c is the fraction of turn time elapsed, capped at 1. With 0.2s, it reaches 1
				// after 0.2s and the loop ends with the exact target angle.
				var c = Math.Min(1f, (Time.time - startTime) / time);
				// Interpolates from the current angle each frame rather than a fixed start, so the
				// turn eases toward the target.
				var rotZ = Mathf.Lerp(arrow.transform.localEulerAngles.z, dstAngle, c);
				SetArrowRotation(rotZ);
				if (c.Equals(1f)) break;
				yield return 0;
			}
		}

		public bool IsVisibleInParent()
		{
			// Visibility is checked against the grandparent rect, not the direct parent.
			return UiHelper.IsRectVisibleInRect(transform as RectTransform, transform.parent.parent as RectTransform);
		}

		private void SetVisibility(bool visible)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				// Toggles the first child of every child of this section.
				transform.GetChild(i).GetChild(0).gameObject.SetActive(visible);
			}
		}
	}
}
