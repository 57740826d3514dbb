/*
 * Holds league images and a name label, and shows progress by filling an image.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Db;

namespace App.Ui
{
	public class LeagueProgressView : MonoBehaviour
	{

		public Image CurrentLeagueImg;
		public Image NextLeagueImg;
		public Image ProgressFillImg;

		public Text LeagueName;

		private float progresMaxWidth;
		private Vector2 maxFillSize;

		public void  SetProgress (float progress01)
		{
			// Expects a 0 to 1 value; Image.fillAmount clamps to that range.
			ProgressFillImg.fillAmount = progress01;
		}

	}
}
