/*
 * Holds the arena tab's serialized widgets and exposes the setters the controller calls during
 * Load: title text, button callbacks and the single league image in its container.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Lib.Ui;
using Lib.Ui.Comp;

namespace App.Ui
{
	public class CRArenaContentView : MainFrameMiddleView
	{
		[SerializeField]
		private CButton arenaButton;
		[SerializeField]
		private CButton leaderboardButton;
		[SerializeField]
		private CButton fightButton;

		[SerializeField]
		private TextMeshProUGUI leagueNameText;
		[SerializeField]
		private TextMeshProUGUI leagueNumber;
		[SerializeField]
		private Transform leagueImageContainer;

		/// <summary>
		/// Public so the controller can walk its children in order as chest slots.
		/// </summary>
		public Transform ChestSlotPanel;
		
		//-------------------------------------
		public void SetLeagueTitle( string leagueName, string number )
		{
			leagueNameText.text = leagueName;
			leagueNumber.text = number;
		}

		//-------------------------onclick---------------------------
		public void SetArenaButtonAction( System.Action action )
		{
			// Clearing first means repeated Load calls leave exactly one handler on the button;
			// the other two setters work the same way.
			arenaButton.onClick.RemoveAllListeners();
			arenaButton.onClick.AddListener( () => { action(); } );
		}

		public void SetLeaderboardButtonAction( System.Action action )
		{
			leaderboardButton.onClick.RemoveAllListeners();
			leaderboardButton.onClick.AddListener( () => { action(); } );
		}

		public void SetFightButtonAction( System.Action action )
		{
			fightButton.onClick.RemoveAllListeners();
			fightButton.onClick.AddListener( () => { action(); } );
		}
		
		public void SetLeagueImageItem( GameObject imageItem )
		{
			// Every existing child is destroyed before the new item is parented, so only the new
			// league image is kept.
			foreach ( Transform child in leagueImageContainer )
			{
				Root.Instance.Res.DestroyGameObject( child.gameObject );
			}
			imageItem.transform.SetParent( leagueImageContainer );
			imageItem.transform.localPosition = Vector3.zero;
			imageItem.transform.localScale = Vector3.one;
		}

		public GameObject GetLeagueImageItem()
		{
			// Returns the first child, or null when the container is empty; the controller
			// compares its name to decide whether to rebuild.
			if ( leagueImageContainer.childCount != 0 )
			{
				return leagueImageContainer.GetChild( 0 ).gameObject;
			}
			return null;
		}


	}
}
