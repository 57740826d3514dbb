/*
 * A window for an episode screen. Init stretches its RectTransform to fill the parent with zero
 * offsets, unit scale and origin position. SetAlpha fades the episode image and its title
 * together, and SetMaskValue drives the fillAmount of the mask image.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using System;

namespace App.Ui
{
	public class EpisodeWindowView : Window 
	{
		public Lib.Ui.Comp.CButton BtnContinue;

		public Image ImgEpisode;
		public Image ImgEpisodeTitle;

		[SerializeField]
		private Image mask;

		public Image ImgBg;

		public override void Init (System.Object param)
		{
			RectTransform rectTranform = this.gameObject.GetComponent<RectTransform>();
			rectTranform.offsetMin = new Vector2(0, 0);
			rectTranform.offsetMax = new Vector2(0, 0);
			rectTranform.localScale = Vector3.one;
			rectTranform.localPosition = Vector3.zero;
		}
		
		public void SetAlpha(float a)
		{	
			var tempColor = ImgEpisode.color;
			tempColor.a = a;
			ImgEpisode.color = tempColor;
			
			var tempColor2 = ImgEpisodeTitle.color;
			tempColor2.a = a;
			ImgEpisodeTitle.color = tempColor2;
		}

		/// <summary>
		/// Image.fillAmount takes 0 to 1, from empty to fully filled.
		/// </summary>
		public void SetMaskValue(float value)
		{
			this.mask.fillAmount = value;
		}
	}
}
