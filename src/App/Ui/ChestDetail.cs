/*
 * A chest detail popup set up entirely by Open from a Param. Open binds the buttons, fills in the
 * name, sprite and rewards, and picks the layout for the Type. It then reparents the popup on top
 * of the given parent with its own sorting canvas and stretches it to fill that parent. Some
 * panels appear later through Invoke by method name, so renaming ShowStatePanel or
 * ShowExtraCardsPanel silently stops them. Both buttons end in Close, which destroys the whole
 * object.
 */
using System;
using Lib.Ui;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui.Comp;

namespace App.Ui
{
	public class ChestDetail : MonoBehaviour
	{
		public enum DetailType
		{
			locked,
			active,
			anotherActive
		}

		/// <summary>
		/// Everything Open needs; the two time values are only forwarded to the OpenTimer when Type
		/// is active.
		/// </summary>
		public class Param
		{
			public string ChestName;
			public string ButtonText;
			public Sprite ChestSprite;
			public Action Action;

			public string Coins;
			public int HintCommon;
			public int HintRare;
			public int HintEpic;
			public int HintLegendary;

			public long TotalOpenTime;
			public long OpenningStartTime;

			public DetailType Type;
		}

		[SerializeField]
		private CButton actionButton;
		[SerializeField]
		private CButton backButton;
		[SerializeField]
		private Image chestImage;

		[SerializeField]
		private GameObject extraCardsContainer;
		[SerializeField]
		private GameObject extraCardsPanel;
		[SerializeField]
		private GameObject bottomContent;
		[SerializeField]
		private GameObject statePanel;
		[SerializeField]
		private GameObject anotherChestInProgressText;
		[SerializeField]
		private GameObject activeChestPanel;
		[SerializeField]
		private TextMeshProUGUI chestName;
		[SerializeField]
		private Image bgImage;

		[SerializeField]
		private TextMeshProUGUI coinsText;
		[SerializeField]
		private TextMeshProUGUI cardsText;
		[SerializeField]
		private TextMeshProUGUI rareCountText;
		[SerializeField]
		private TextMeshProUGUI epicCountText;
		[SerializeField]
		private TextMeshProUGUI legendaryCountText;
		[SerializeField]
		private TextMeshProUGUI buttonText;
		[SerializeField]
		private TextMeshProUGUI openingTimeText;

		[SerializeField]
		private Color bannerBlue;
		[SerializeField]
		private Color bannerRed;

		[SerializeField]
		private Image imgBanner;

		//------------------------public interface---------------------
		public void Open( ChestDetail.Param param, Transform parent )
		{
			SetButtonAction( param.Action );
			SetChestName( param.ChestName );
			SetChestSprite( param.ChestSprite );
			SetButtonText( param.ButtonText );
			SetDetailType( param );
			SetRewards( param );
			transform.SetParent( parent );
			// The last sibling draws in front of the parent's other children, and the canvas added
			// next sorts on its own order rather than the parent's.
			transform.SetAsLastSibling();
			AddCanvas();
			MakeFullscreen();
		}

		public void Close()
		{
			UnityEngine.Object.Destroy( gameObject );
		}

		//--------------------------------------------------------------
		public void SetButtonText( string text )
		{
			buttonText.text = text;
		}

		private void SetDetailType( ChestDetail.Param param )
		{
			// Both panels start hidden, so the locked type shows neither of them; the other two
			// types reveal the state panel 0.7 s later.
			bottomContent.SetActive( false );
			statePanel.SetActive( false );

			if ( param.Type == DetailType.active )
			{
				bottomContent.SetActive( true );
				Invoke( "ShowStatePanel", 0.7f );
				anotherChestInProgressText.SetActive( false );
				imgBanner.color = bannerBlue;
				activeChestPanel.SetActive( true );
				// Close is handed to the timer as its callback, so the timer can dismiss the
				// popup.
				activeChestPanel.GetComponent<OpenTimer>().Init( param.OpenningStartTime, param.TotalOpenTime, Close );
			}
			else if ( param.Type == DetailType.anotherActive )
			{
				bottomContent.SetActive( true );
				Invoke( "ShowStatePanel", 0.7f );
				anotherChestInProgressText.SetActive( true );
				activeChestPanel.SetActive( false );
				imgBanner.color = bannerRed;
			}
		}

		private void AddCanvas()
		{
			Canvas canvas = gameObject.AddComponent<Canvas>();
			// overrideSorting lets the popup use its own order 100 on the UI layer instead of
			// inheriting the parent canvas order; the raycaster gets the same priority 100.
			canvas.overrideSorting = true;
			canvas.sortingLayerName = "UI";
			canvas.sortingOrder = 100;
			CanvasGraphicRaycaster caster = gameObject.AddComponent<CanvasGraphicRaycaster>();
			caster.SetPriority( 100 );
		}

		private void SetRewards( ChestDetail.Param param )
		{
			extraCardsPanel.SetActive( false );
			extraCardsContainer.SetActive( false );

			// The total card text includes the extras; e.g. common 10, rare 2, epic 0 and
			// legendary 1 give x13, with the epic badge hidden because its count is zero.
			int extraCards = param.HintRare + param.HintEpic + param.HintLegendary;

			coinsText.text = param.Coins;
			cardsText.text = "x" + ( param.HintCommon + extraCards );

			// With no rare, epic or legendary cards, both extra panels stay hidden.
			if ( extraCards > 0 )
			{
				rareCountText.transform.parent.gameObject.SetActive( param.HintRare > 0 );
				epicCountText.transform.parent.gameObject.SetActive( param.HintEpic > 0 );
				legendaryCountText.transform.parent.gameObject.SetActive( param.HintLegendary > 0 );
				rareCountText.text = "x" + param.HintRare;
				epicCountText.text = "x" + param.HintEpic;
				legendaryCountText.text = "x" + param.HintLegendary;
				extraCardsContainer.SetActive( true );
				Invoke( "ShowExtraCardsPanel", 0.6f );
			}
		}

		//-----------------------onclick-----------------------------

		private void SetButtonAction( Action action )
		{
			actionButton.onClick.RemoveAllListeners();
			// The action runs before Close, so it executes while this object still exists.
			actionButton.onClick.AddListener( () =>
			{
				action();
				Close();
			} );

			backButton.onClick.RemoveAllListeners();
			backButton.onClick.AddListener( Close );
		}

		//------------------------getter setter-----------------------

		private void SetChestName( string chest )
		{
			chestName.text = chest;
		}

		private void SetChestSprite( Sprite sprite )
		{
			chestImage.sprite = sprite;
		}




		/// <summary>
		/// Anchors from 0 to 1 with zero offsets make the rect cover its parent; the cast assumes a
		/// RectTransform.
		/// </summary>
		private void MakeFullscreen()
		{
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
			( transform as RectTransform ).anchorMax = Vector3.one;
			( transform as RectTransform ).anchorMin = Vector3.zero;
			( transform as RectTransform ).offsetMin = Vector3.zero;
			( transform as RectTransform ).offsetMax = Vector3.zero;
		}

		private void ShowExtraCardsPanel()
		{
			extraCardsPanel.SetActive( true );
		}

		private void ShowStatePanel()
		{
			statePanel.SetActive( true );
		}

		private void OnEvent( AnimationEvent evt )
		{

		}
	}
}
