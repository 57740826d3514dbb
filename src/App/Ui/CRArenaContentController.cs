/*
 * Drives the arena tab of the main frame. Awake collects one ChestSlotController per child of the
 * view's chest panel. Each Load refills those slots from the user's chest data, sets the league
 * title and image, rebinds the three buttons and starts the PvP candidate and leaderboard
 * requests. Those replies land in cached fields through callbacks: the leaderboard button reads
 * whatever has arrived, and the fight button waits in a coroutine for the candidate. Refresh runs
 * Reset and then Load, clearing the slots and both caches before fetching again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Ui;
using Lib.Ui;
using App.Db;
using App.Net;
using App.Net.Api;

namespace App.Ui
{
	public class CRArenaContentController : MainFrameMiddleController, ICRArenaContent
	{
		private CRArenaContentView view;
		/// <summary>
		/// Slot controllers in the child order of ChestSlotPanel; a controller's position in this
		/// list is the SlotId it is matched against in ReloadChestSlot.
		/// </summary>
		private List<ChestSlotController> chestSlots;

		/// <summary>
		/// Slot index to load with the new-chest flag; -1 means none. Load sets it from persistent
		/// data and LoadData clears it back to -1 once every slot has loaded, so later reloads do
		/// not flag the same slot again.
		/// </summary>
		private int newChestIndex = -1;
		private int currentLeagueIndex;

		/// <summary>
		/// Set asynchronously by the callbacks started in CacheNetActionResponses; null until the
		/// matching reply arrives, and again after Reset.
		/// </summary>
		private GetPvpCandidateResponse pvpCandidate;
		private GetLeaderboardResponse leaderboardResponse;

		//------------------------------------------
		public CRArenaContentController()
		{

		}

		//-------------------------------------------
		protected override void Awake()
		{
			view = View as CRArenaContentView;
			chestSlots = new List<ChestSlotController>( view.ChestSlotPanel.childCount );

			for ( int i = 0; i < view.ChestSlotPanel.childCount; i++ )
			{
				// Every child must carry a ChestSlotController, otherwise the next call throws on
				// null.
				ChestSlotController controller = view.ChestSlotPanel.GetChild( i ).GetComponent<ChestSlotController>();
				controller.SetCRArenaContent( this );
				chestSlots.Add( controller );
			}
		}

		// load data
		public override void Load()
		{
			CacheNetActionResponses();

			// A stored index, if present, marks that slot as newly added for this one load only.
			object newChest = Root.Instance.PersistentData.PopData( RCUiConfig.DataKey.NewArenaChestIndex );
			if ( newChest != null )
			{
				newChestIndex = (int)newChest;
			}

			LoadData();
			currentLeagueIndex = ArenaUtils.GetLeagueIndex( App.Map.Arena.FIRST_ARENA );
			SetLeagueTitle();

			// The view setters clear old listeners first, so rebinding on every Load does not
			// stack handlers.
			view.SetArenaButtonAction( OnArenaClick );
			view.SetLeaderboardButtonAction( OnLeaderboardClick );
			view.SetFightButtonAction( OnFightClick );

			GameObject existingItem = view.GetLeagueImageItem();
			string imageItemName = "League_" + currentLeagueIndex;
			// Rebuilds the league image only when it is missing or belongs to another league; for
			// league index 2 the existing child is kept only if it is named League_2.
			if ( existingItem == null || existingItem.name != imageItemName )
			{
				GameObject imageItem = CreateImageItem();
				view.SetLeagueImageItem( imageItem );
			}
			new ArenaOpenChecker().PerformOnOpenPrechecks();
			
		}

		public override void Close()
		{
		}

		public override void Refresh()
		{
			Reset();
			Load();
		}

		//------------------------getter setter-------------------------
		public override void Reset()
		{
			chestSlots.ForEach( x => x.Reset() );
			pvpCandidate = null;
			leaderboardResponse = null;
		}

		public bool IsSomeChestUnlocking()
		{
			return chestSlots.Exists( x => x.Data.State == CRArenaDefs.ChestSlotState.Unlocking );
		}

		public void RefreshLockedChests()
		{
			chestSlots.ForEach( x => x.RefreshLockedState() );
		}

		//---------------------------private functions-----------------------------
		
		private GameObject CreateImageItem()
		{
			// The prefab path and the object name share the League_ suffix so that Load can
			// recognise the instance later by its name.
			string leagueImagePath = "Prefabs/Ui/Leagues/League_" + currentLeagueIndex ;
			GameObject prefab = Root.Instance.Res.LoadPrefab( leagueImagePath );
			GameObject imageItem = Root.Instance.Res.Instantiate( prefab, true );
			imageItem.name = "League_" + currentLeagueIndex;
			return imageItem;
		}

		private void LoadData()
		{
			for ( int i = 0; i < chestSlots.Count; i++ )
			{
				ReloadChestSlot( chestSlots[i], i );
			}

			RefreshLockedChests();
			newChestIndex = -1;
		}

		private void ReloadChestSlot( ChestSlotController slotController, int index )
		{
			CRChestSlotData data = null;
			// The list index doubles as the slot id; a missing slot record and a chest id absent
			// from SlotChests both fall back to an empty slot.
			App.Usr.Data.ChestSlot slot = Context.User.ChestSlots.Find( x => x.SlotId == index );

			if ( slot != null )
			{
				if ( Context.User.Data.SlotChests.ContainsKey( slot.ChestId ) )
				{
					data = ChestsSlotDataConvertor.Convert( slot, Context.User.Data.SlotChests[slot.ChestId] );
				}
				else
				{
					data = ChestsSlotDataConvertor.GetEmptySlot();
				}
			}
			else
			{
				data = ChestsSlotDataConvertor.GetEmptySlot();
			}

			slotController.Load( data, newChestIndex == index );
		}

		private void CacheNetActionResponses()
		{
			pvpCandidate = null;

			// Both requests are issued between DelayActions and FlushActions; their replies set
			// the cached fields later, so either may still be null when a button is clicked.
			Root.Instance.Session.User.Actions.DelayActions();

			CallGetPvpCandidateAction( (resp) => pvpCandidate = resp );
			CallGetLeaderboard( (resp) => leaderboardResponse = resp );

			Root.Instance.Session.User.Actions.FlushActions();
		}

		private void CallGetPvpCandidateAction( Action<GetPvpCandidateResponse> onFinished )
		{
			Root.Instance.Session.User.Actions.GetPvpCandidate( App.Map.Arena.FIRST_ARENA, false, onFinished );
		}

		private void CallGetLeaderboard( Action<GetLeaderboardResponse> onFinished )
		{
			Root.Instance.Session.User.Actions.GetLeaderboard( LeaderboardTypes.Cohort, "arena", ( resp ) =>
			{
				onFinished( resp );
			} );
		}

		private IEnumerator OnFightButtonCoroutine( Action<GetPvpCandidateResponse> onFinished, bool showLoading = true )
		{
			// Answers at once from the cache; otherwise shows the loading overlay and checks each
			// frame until the candidate callback has set the field.
			if ( pvpCandidate != null )
			{
				onFinished.Invoke( pvpCandidate );
				yield break;
			}

			Root.Instance.UiManager.ShowNetActionLoading( false );
			yield return new WaitUntil( () => pvpCandidate != null );
			Root.Instance.UiManager.HideNetActionLoading();
			onFinished.Invoke( pvpCandidate );
		}

		private void OpenVersusScreen( GetPvpCandidateResponse resp )
		{
			Root.Instance.UiManager.WindowManager.OpenWindow( RCUiConfig.Window.VersusWindow, new VersusWindowController.Params() { Opponent = resp.Candidate, Arena = App.Map.Arena.FIRST_ARENA } );

			Root.Instance.UiManager.HideNetActionLoading();
		}

		private void SetLeagueTitle()
		{
			int index = ArenaUtils.GetLeagueIndex( App.Map.Arena.FIRST_ARENA );
			List<LeagueDefinition> defs = ArenaUtils.GetLeaguesDefinition( App.Map.Arena.FIRST_ARENA );
			string leagueName = Root.Instance.Text.GetText( defs[index].LeagueName );
			// The number text is the localized universal name plus the one-based league index, so
			// index 0 shows as 1.
			string number = Root.Instance.Text.GetText( "STR_ARENA_UNIVERSAL_NAME" ) + " " + ( ArenaUtils.GetLeagueIndex( "arena" ) + 1 );
			this.view.SetLeagueTitle( leagueName, number );
		}

		//------------------------localization------------------------

		public override void LanguageChanged( string localeId )
		{
			SetLeagueTitle();
		}

		//------------------------onclick--------------------------
		public void OnArenaClick()
		{
			// Opens the next league's details; on the last league nothing happens, e.g. with 5
			// leagues and current index 4, index 5 is out of range.
			int index = currentLeagueIndex + 1;
			if ( index >= ArenaUtils.GetLeaguesDefinition( "arena" ).Count )
			{
				return;
			}

			LeagueDefinition def = ArenaUtils.GetLeagueDefinition( "arena", index );
			LeagueDefinition curDef = ArenaUtils.GetLeagueDefinition( "arena", currentLeagueIndex );
			// Name and number come from the next league, while the trophy bounds come from the
			// current league's Start and End.
			Root.Instance.UiManager.WindowManager.OpenWindow( RCUiConfig.Window.LeagueWindow, new LeagueWindowController.Params()
			{
				LeagueName = Root.Instance.Text.GetText( def.LeagueName ),
				LeagueNumber = Root.Instance.Text.GetText( "STR_ARENA_UNIVERSAL_NAME" ) + " " + ( index + 1 ),
				LeagueIndex = index,
				actualTrophies = ArenaUtils.GetTrophies( "arena" ),
				neededTrophies = curDef.End,
				minLeagueTrophies = curDef.Start
			} );
		}

		public void OnLeaderboardClick()
		{
			// Passes the cached response as is; it is null until the leaderboard callback has run.
			Root.Instance.UiManager.WindowManager.OpenWindow( RCUiConfig.Window.LeaderboardWindow, new LeaderboardWindowController.ArenaContentControllerParams() { GetLeaderboardResponse = leaderboardResponse } );
		}


		public void OnFightClick()
		{
			// With no free slot the player is asked first, and confirming starts the same fight
			// flow.
			if ( CRArenaUtils.ExistsFreeSlot() )
			{
				StartCoroutine( OnFightButtonCoroutine( OpenVersusScreen ) );
			}
			else
			{
				string message = Root.Instance.Text.GetText( "STR_NO_FREE_CHESTSLOT" );
				UiMessageBox.OpenYesNoMessage( message, () =>
				{
					StartCoroutine( OnFightButtonCoroutine( OpenVersusScreen ) );
				} );
			}
		}
	}
}
