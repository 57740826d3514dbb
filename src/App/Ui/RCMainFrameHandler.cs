/*
 * Routes clicks on the main frame buttons to content panels by comparing the button's Id, which is
 * its GameObject name, against the BTN_ constants. Locked Cards and Clans buttons show a message
 * naming the mission that unlocks them instead of opening content. After routing, any interactable
 * button is marked selected and the map is shown only for Battle. The first time the map is found
 * uninitialized, the Clans and Cards interactable flags are set from the user's requirements.
 */
using Lib.Ui;

namespace App.Ui
{
	public class RCMainFrameHandler : IMainFrameHandler
	{
		public const string BTN_CARDS = "Cards";
		public const string BTN_SHOP = "Shop";
		public const string BTN_BATTLE = "Battle";
		public const string BTN_OPTIONS = "Options";
		public const string BTN_CLANS = "Clans";
        public const string BTN_PROFILE = "Profile";
	
		public void OnMainButtonSelected( MainFrameButton button, MainFrameController mainFrameController )
		{
			if( button.Id == BTN_CARDS )
			{
				// Interactable is false when ShowMap found the party lock requirement unmet, so
				// the message replaces the content.
				if( button.Interactable )
				{
					mainFrameController.OpenContent( "CardsContent" );
				}
				else
				{
					string name = Root.Instance.Text.GetText( "STR_CARDS" );
					// Only the first entry of PartyLockedLevelOrMission.Missions is used, as the
					// key into the user's mission data.
					string missionName = TextUtils.GetMissionName( Root.Instance.Session.User.Data.Missions[ Root.Instance.Session.User.Data.Globals.PartyLockedLevelOrMission.Missions[ 0 ] ] );
					string message = Root.Instance.Text.GetText( "STR_BUILDING_LOCKED_MISSION", "mission", missionName, "building", name );
					string title = Root.Instance.Text.GetText( "STR_LOCKED" );
					UiMessageBox.OpenMessage( title, message );
				}
			}
			else if( button.Id == BTN_SHOP )
			{
				mainFrameController.OpenContent( "ShopContent", true );
			}
			else if( button.Id == BTN_BATTLE )
			{
				mainFrameController.OpenContent( "PveContent" );
                // The Map scene is loaded only when it isn't already current, so pressing Battle
                // on the map just reopens PveContent.
                if (mainFrameController.Context.UiManager.CurrentScene() != RCUiConfig.Scene.Map)
                {
                    mainFrameController.Context.UiManager.LoadScene(RCUiConfig.Scene.Map);
                }
			}
			else if( button.Id == BTN_OPTIONS )
			{
				mainFrameController.OpenContent( "OptionsContent", true );
			}
			else if ( button.Id == BTN_CLANS )
			{
				if( button.Interactable )
				{
					mainFrameController.OpenContent( "ClansContent" );
				}
				else
				{
					string name = Root.Instance.Text.GetText( "STR_CLAN" );
					string missionName = TextUtils.GetMissionName( Root.Instance.Session.User.Data.Missions[ Root.Instance.Session.User.Data.Globals.ClanLockedLevelOrMission.Missions[ 0 ] ] );
					string message = Root.Instance.Text.GetText( "STR_BUILDING_LOCKED_MISSION", "mission", missionName, "building", name );
					string title = Root.Instance.Text.GetText( "STR_LOCKED" );
					UiMessageBox.OpenMessage( title, message );
				}
			}
            else if (button.Id == BTN_PROFILE)
            {
                mainFrameController.OpenContent("ProfileContent");
            }
			// Runs after every branch, including an Id that matched nothing. Locked buttons skip
			// it, so the current selection and the map's visibility stay as they were. Example:
			// Shop selects Shop and calls ShowMap(false); Battle calls ShowMap(true).
			if ( button.Interactable ) 
			{
				mainFrameController.View.Select( button );
				ShowMap( button.Id == BTN_BATTLE, mainFrameController );
			}
		}

		/// <summary>
		/// Looks the Map up by type on each call and does nothing if none is found.
		/// </summary>
		private void ShowMap( bool show, MainFrameController mainFrameController ) 
		{
			Map.Map map = UnityEngine.Object.FindObjectOfType<Map.Map>();
			if( map != null ) 
			{
				// In this file the Clans and Cards flags are set only here, once, before the map
				// is first initialized.
				if( !map.Initialized ) 
				{
					Usr.User user = Root.Instance.Session.User;
					mainFrameController.SetButtonInteractable( BTN_CLANS, user.Data.Utils.FulFillRequirements( user.Data.Globals.ClanLockedLevelOrMission, user ) );
					mainFrameController.SetButtonInteractable( BTN_CARDS, user.Data.Utils.FulFillRequirements( user.Data.Globals.PartyLockedLevelOrMission, user ) );
					map.Init( null );
				}
				map.Show( show );
			}
		}
	}
}
