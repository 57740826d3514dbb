/*
 * Shows one league-and-tier region of the map at a time and wires the swiper, handler, view, page
 * counter and finish button together on the first Show(true). Set destroys the previous region,
 * builds the next one through the factory, and raises RegionChangedAction. It then picks the
 * selected mission, possibly with an unlock animation, and plays the intro coroutines.
 * ShowNext/ShowPrevious and AnimateTo* move between neighbouring regions, recording a swipe
 * direction for the entrance animation. Update turns the map off whenever the main frame's middle
 * content is not a PveContentController.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Db;
using App.Ui;
using App.Usr;
using Lib.Ui.Evt;
using Lib.Vis;
using UnityEngine;

namespace Map
{
	public class WorldMap : MonoBehaviour, IMap
	{
		[SerializeField] private WorldMapView mapView;
		[SerializeField] private WorldMapConfig config;

		[SerializeField] private MapFactory factory;
		[SerializeField] private MapHandler handler;

		[SerializeField] private MapSimpleTouchManager touchManager;
		[SerializeField] private MapRegionSwiper regionSwiper;
		[SerializeField] private RegionIntroduction regionIntroduction;
		[SerializeField] private MapEntrance mapEntrance;
		[SerializeField] private MapCam mapCamera;
		[SerializeField] private PageCounterController pageCounterController;
		private MapFinishButton mapFinishButton;

		/// <summary>
		/// Chosen once in Initialize from the "repeatable_missions" experiment and used by Show to
		/// pick the starting region.
		/// </summary>
		private ICurrentRegionResolver currentRegionResolver;


		/// <summary>
		/// Raised from Set's factory callback when a new region is built; arguments are region,
		/// league, tier and whether it is the last tier.
		/// </summary>
		public System.Action<IMapRegionController, int, int, bool>	RegionChangedAction;
		/// <summary>
		/// Raised instead of RegionChangedAction when Set is asked for the region already shown, or
		/// when an animated move has no neighbour to go to.
		/// </summary>
		public System.Action<IMapRegionController, int, int, bool>	RegionUpdatedAction;

		/// <summary>
		/// Receives the id of the mission whose unlock animation just ended; Initialize subscribes
		/// the handler before any region is built.
		/// </summary>
		public System.Action<string>								MissionUnlockAnimFinished;
		public bool Initialized { get; set; }

		/// <summary>
		/// Set to true by PlayRegionIntro just before the entrance animation starts.
		/// </summary>
		public bool MapEntering;

		public bool Active { get { return active; } }

		public MapRegionController RegionController { get { return actualRegion; } }

		public bool SwipeEnabled { get { return regionSwiper.Enabled; } set { regionSwiper.Enabled = value; } }

		public IMapFactory Factory { get { return factory; } }
		public IMapHandler Handler { get { return handler; } }

		/// <summary>
		/// Null until the first factory callback; currentLeague and currentTier are set before that
		/// callback runs and are read inside it.
		/// </summary>
		MapRegionController actualRegion;
		int currentLeague, currentTier;
		/// <summary>
		/// -1 for next, 1 for previous, 0 before any move; passed to the entrance animation.
		/// </summary>
		int swipeDirection = 0;

		/// <summary>
		/// Cleared by CancelAutomaticActions("versuswindow"); when false, finishing an unlock
		/// animation no longer raises MissionUnlockAnimFinished.
		/// </summary>
		bool automaticWindowOpen = true;
		bool active;

		/// <summary>
		/// Home position of the finish button, found by name in CreateAndInsertMapFinishButton.
		/// </summary>
		Transform mapFinishButtonContainer;

		private void Awake()
		{
			automaticWindowOpen = true;
		}

		void Initialize()
		{
			handler.Map = this;

			// Without the experiment, the one-time mission resolver chooses the starting region.
			if (!App.Root.Instance.Experimentation.Passes("repeatable_missions"))
				currentRegionResolver = new CurrentRegionOneTimeMissionResolver();
			else
				currentRegionResolver = new CurrentRegionResolver();

			touchManager.OnTouchDown += regionSwiper.OnTouchDown;
			touchManager.OnTouchUp += regionSwiper.OnTouchUp;
			touchManager.OnTouchMove += regionSwiper.OnTouchMove;

			RegionChangedAction += regionSwiper.OnRegionChanged;
			RegionUpdatedAction += this.mapView.OnRegionChanged;

           
			//IMPORTANT: Finished MUST HAVE BEEN SENT to advance! 
			handler.OnFinishLeagueSucceeded += regionIntroduction.OnLeagueFinished;
			handler.OnFinishLeagueSucceeded += () => { mapFinishButton.SetColliderActive(false); };

			// N.B.: The order of events subscription does matter!
			regionSwiper.Init(mapCamera, this);

			regionSwiper.MapRegionSwipedAway			    += handler.OnRegionSwipedAway;
			regionSwiper.OnStartSwipingAction		     	+= handler.OnRegionSwipeStarted;
			regionSwiper.OnFinishSwipingAction		     	+= handler.OnRegionSwipeFinished;
			regionSwiper.OnStartSwipingAction		     	+= mapView.OnRegionSwipedAway;

			MissionUnlockAnimFinished						+= handler.OnMissionUnlockAnimFinished;

			pageCounterController.Init(config);
						
			// RegionChangedAction listeners run in subscription order: swiper, page counter, then
			// view.
			RegionChangedAction 							+= pageCounterController.OnRegionChanged;

			pageCounterController.OnPageChanged			    += mapView.PageCounterView.Set;
			RegionChangedAction 							+= mapView.OnRegionChanged;

			// Both scene objects must exist before the first Show(true); mainSceneController is
			// dereferenced below without a check.
			MapSceneController mainSceneController = FindObjectOfType<MapSceneController> ();
			MapSceneView view = FindObjectOfType<MapSceneView>();

			
			mapView.SetMapSceneView (view);

			mapFinishButton = CreateAndInsertMapFinishButton();
			mapFinishButton.OnClick	+= handler.OnFinishButton;

			mainSceneController.OnInitialize += OnMapSceneInitialize;

			regionIntroduction.Init (mapFinishButton);
		
			App.Root.Instance.Session.User.Events.OnQuestProgressUpdated += mapView.OnQuestsUpdated;

			mapView.SetFinishButton (mapFinishButton);

			

			// Unregistered in OnDestroy.
			Lib.Ui.Evt.Event.Register(handler.OnEventReceived);
		}

		/// <summary>
		/// Toggles visibility on every call; setup and the first region load happen only on the
		/// first show. Initialized becomes true as soon as Set returns, which may be before the
		/// factory callback has built the region.
		/// </summary>
		public void Show(bool show)
		{
			SetMapActive(show);

			if (show && !Initialized)
			{

				Initialize();

				mapView.SetSkyPosition(MapSky.Direction.Left, 0.5f);

				LeagueTierPair newRegionResolution = currentRegionResolver.Resolve();
				Set(newRegionResolution.LeagueIndex, newRegionResolution.TierIndex);
				

				Initialized = true;
			}
		}

		/// <summary>
		/// Requesting the region already shown only refreshes listeners. Otherwise the finish
		/// button, which is parented to the current region, is moved back to its container first,
		/// so it is not destroyed together with the old region's GameObject.
		/// </summary>
		void Set(int league, int tier)
		{
			if (actualRegion != null && league == currentLeague && tier == currentTier)
			{
				CallRegionUpdatedAction();
				return;
			}

			if (actualRegion != null)
			{
				InsertFinishButtonTo(mapFinishButtonContainer);
				Destroy(actualRegion.gameObject);
			}

			currentLeague = league;
			currentTier = tier;

			MapProgress mapProgress = new MapProgress(currentLeague, currentTier, App.Root.Instance.Session.User.GetMapProgress()); 
			WorldMapConfig.Region regionConfig =  config.GetRegion(league, tier);

			// In the callback, the region gets the ids of main and PvP missions as one list and
			// camp missions as another.
			Factory.CreateRegion(regionConfig.PrefabName, delegate(MapRegionController regionCtrl)
			{
				regionCtrl.SetVariant(regionConfig.Variant);
				regionCtrl.SetLeagueTier(currentLeague, currentTier, WorldMapUtils.GetTierInLeagueCount(currentLeague));

				regionCtrl.Init(Factory, Handler, App.Root.Instance.Session.Data, mapProgress,
								WorldMapUtils.GetMissionDefinitionFor(league, tier, new List<App.Db.MissionTypes> { MissionTypes.MapMain, MissionTypes.MapPvp }).Select(x => x.Id).ToList(), 
							    WorldMapUtils.GetMissionDefinitionFor(league, tier, new List<App.Db.MissionTypes>{ MissionTypes.MapCamp }).Select(x => x.Id).ToList());
				
				actualRegion = regionCtrl;
				bool isLastRegion = WorldMapUtils.IsLastTier (currentLeague, currentTier);

				// Listeners see the new region before mission selection and the intro start.
				if (RegionChangedAction != null)
					RegionChangedAction(regionCtrl, currentLeague, currentTier, isLastRegion);

				InitializeSelectedMission();

				InsertFinishButtonTo(regionCtrl.transform);

				// RegionReady fires only after both the sky clear and the region introduction
				// report completion.
				StartCoroutine(PlayRegionIntro(isLastRegion, delegate()
				{
					MapEventTrigger.TriggerRegionReady(currentLeague, currentTier); 
				}));
			});		
		}

		/// <summary>
		/// Plays the unlock animation only if the last unlocked main-path mission directly follows
		/// the last finished one, is the finished mission's only next mission, and was not already
		/// animated. Example: finished A, unlocked B, GetNextMissions(A) has one entry, last played
		/// selection is not B, so the map animates from the last selected mission to B.
		/// </summary>
		private void InitializeSelectedMission()
		{
			string lastFinshedMission = WorldMapUtils.GetLastFinishedMissionId();
			string lastSelectedMission = WorldMapUtils.GetLastSelectedMissionId();
			string lastUnclockedMissionId =  WorldMapUtils.GetLastUnlockedMainPathMissionId();
			
			bool showAnim = false;
			if (lastFinshedMission != null && lastUnclockedMissionId != null)
			{
				bool missionAlreadyPlayed = WorldMapUtils.GetLastPlayedMissionSelection() == lastUnclockedMissionId;
				
				if (!missionAlreadyPlayed)
				{
					bool isNextInLine = WorldMapUtils.IsMissionSubsequent(lastFinshedMission, lastUnclockedMissionId);
					bool isOnlyMissionThatCanBeSelected = WorldMapUtils.GetNextMissions (lastFinshedMission).Count == 1;

					if (isNextInLine && isOnlyMissionThatCanBeSelected)
					{
						showAnim = true;
						// Saved before the animation starts, so calling Set again for this region
						// will not replay it.
						WorldMapUtils.SaveLastPlayedMissionSelection(lastUnclockedMissionId);
						StartCoroutine(UnlockNewMissionAnim(lastSelectedMission,lastUnclockedMissionId, delegate 
						{ 
							WorldMapUtils.ClearLastFinishedMissionId();

							// The first mission never raises MissionUnlockAnimFinished, but the
							// MissionUnlockFinished event is sent in every case.
							if (lastUnclockedMissionId != App.Db.Globals.FirstMissionId && this.automaticWindowOpen)
								MissionUnlockAnimFinished(lastUnclockedMissionId);

							new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.MissionUnlockFinished, string.Empty).Send();
						}));
					}
				}
			}

			// Without an animation, the experiment decides the flag: the last unlocked main-path
			// mission when it is off, the last selected mission when it is on.
			if (!showAnim)
			{
				if (!App.Root.Instance.Experimentation.Passes("repeatable_missions"))
				{
					string initMission = WorldMapUtils.GetLastUnlockedMainPathMissionId();
					InitializeSelectedMission(initMission);
				}
				else
				{
					InitializeSelectedMission(lastSelectedMission);
				}
			}
		}
			  
		/// <summary>
		/// A neighbour equal to the current region counts as none; the next region also needs its
		/// league unlocked.
		/// </summary>
		public bool CanShowNextRegion()
		{
			
			LeagueTierPair neighbour = WorldMapUtils.GetNeigbourRegion(currentLeague, currentTier, true);
			bool regionAvailable = WorldMapUtils.IsLeagueUnlocked(neighbour.LeagueIndex);

			return regionAvailable && !(neighbour.LeagueIndex == currentLeague && neighbour.TierIndex == currentTier);
		}

		/// <summary>
		/// Going back only requires a neighbour that differs from the current region.
		/// </summary>
		public bool CanShowPreviousRegion()
		{
            LeagueTierPair neighbour = WorldMapUtils.GetNeigbourRegion(currentLeague, currentTier, false);
            bool regionAvailable = true;

			return regionAvailable && !(neighbour.LeagueIndex == currentLeague && neighbour.TierIndex == currentTier);
		}

		/// <summary>
		/// Moves without an availability check; callers should consult CanShowNextRegion first.
		/// </summary>
		public void ShowNextRegion()
		{
			LeagueTierPair neighbour = WorldMapUtils.GetNeigbourRegion(currentLeague, currentTier, true);
			swipeDirection = -1;
			Set(neighbour.LeagueIndex, neighbour.TierIndex);
		}

		public void ShowPreviousRegion ()
		{
			LeagueTierPair neighbour = WorldMapUtils.GetNeigbourRegion(currentLeague, currentTier, false);
			swipeDirection = 1;
			Set(neighbour.LeagueIndex, neighbour.TierIndex);
		}

		public void AnimateToPreviousRegion(bool instant = false)
		{
			// Like AnimateToNextRegion, this sets swipeDirection first, here to 1.
			swipeDirection = 1;

			if (CanShowPreviousRegion())
				regionSwiper.Swipe(swipeDirection, instant);
			else
				CallRegionUpdatedAction();
		}

		/// <summary>
		/// When no next region is available, listeners get a refresh instead of a swipe.
		/// </summary>
		public void AnimateToNextRegion(bool instant = false)
		{
			swipeDirection = -1;

			if (CanShowNextRegion())
				regionSwiper.Swipe(swipeDirection, instant);
			else
				CallRegionUpdatedAction();
		}

		/// <summary>
		/// A non-empty id is saved as the selection. The matching mission's flag opens, every other
		/// flag closes, and with no match all flags close.
		/// </summary>
		void InitializeSelectedMission(string missionId)
		{
			if(!string.IsNullOrEmpty(missionId))
				WorldMapUtils.SaveLastSelectedMission(missionId);

			List<BaseMission> missions = RegionController.GetMissions();

			for(int i = 0; i < missions.Count; ++i)
			{
				BaseMission mission = missions[i];
				if(mission.Id == missionId)
				{
					StartCoroutine(mission.PlayFlagOpenAnim(true));
					mission.SetFlagShown(true);
				}	
				else
				{
					StartCoroutine(mission.PlayFlagCloseAnim(true));
					mission.SetFlagShown(false);
				}
					
			}
		}

		/// <summary>
		/// A temporary SelectNewMission component plays the selection and is destroyed afterwards.
		/// The loading overlay stays up until the choice is saved.
		/// </summary>
		public IEnumerator SelectNewMissionAnim(string missionId, System.Action finished)
		{
			App.Root.Instance.UiManager.ShowNetActionLoading(true);
			SelectNewMission selectNewMissionAnim = gameObject.AddComponent<SelectNewMission>();
			BaseMission missionToSelect = RegionController.GetMissions().Find(x => x.Id == missionId);
			yield return StartCoroutine(selectNewMissionAnim.Play(missionToSelect,RegionController.GetMissions()));

			Destroy(selectNewMissionAnim);
			WorldMapUtils.SaveLastSelectedMission(missionId);
			App.Root.Instance.UiManager.HideNetActionLoading();

			if (finished != null)
				finished();

		}

		/// <summary>
		/// Turns the map camera and, if it is set, the scene view on or off together.
		/// </summary>
		public void SetMapActive(bool active)
		{
			this.active = active;
			mapCamera.Camera.enabled = active;

			if (mapView.MapSceneView != null)
				mapView.MapSceneView.gameObject.SetActive (active);
		}

		/// <summary>
		/// Only "versuswindow" has an effect; other names are ignored.
		/// </summary>
		public void CancelAutomaticActions(string name)
		{
			if (name == "versuswindow")
			{
				this.automaticWindowOpen = false;
			}
		}

		void CallRegionUpdatedAction()
		{
			if (RegionUpdatedAction != null)
			{
				bool isLastRegion = WorldMapUtils.IsLastTier(currentLeague, currentTier);
				RegionUpdatedAction( RegionController, currentLeague, currentTier, isLastRegion);
			}
		}

	 	/// <summary>
	 	/// Plays the MissionUnlock component found in the children, then destroys it. The new
	 	/// mission is saved as selected, and the loading overlay stays up another 0.5 s.
	 	/// </summary>
	 	public IEnumerator UnlockNewMissionAnim(string fromMission, string toMission,System.Action finished)
		{
			App.Root.Instance.UiManager.ShowNetActionLoading(true);
			List<BaseMission> regionMissions = RegionController.GetMissions();

			BaseMission lastSelectedMission = regionMissions.Find(x => x.Id == fromMission);
			BaseMission unlockedMission = regionMissions.Find(x => x.Id == toMission);

			MissionUnlock missionUnlockAnim = gameObject.GetComponentInChildren<MissionUnlock>();
			yield return StartCoroutine(missionUnlockAnim.Play(lastSelectedMission,unlockedMission, regionMissions));

			Destroy(missionUnlockAnim);
			WorldMapUtils.SaveLastSelectedMission(toMission);

			yield return new WaitForSeconds(0.5f); 
			App.Root.Instance.UiManager.HideNetActionLoading();

			if (finished != null)
				finished();

		}

		/// <summary>
		/// Sky clear, entrance and introduction run in parallel. Polling once per frame waits only
		/// for the sky and introduction; the entrance animation is not awaited.
		/// </summary>
		IEnumerator PlayRegionIntro(bool isLastTier, System.Action onFinish)
		{
			bool skyClearAnimfinished = false;
			bool introAnimFinished = false;

			StartCoroutine(mapView.ClearSky(delegate() 
				{ 
					skyClearAnimfinished = true; 
				}));

			MapEntering = true;
			StartCoroutine(mapEntrance.Play(RegionController.transform,this,swipeDirection));


			StartCoroutine(regionIntroduction.Play (RegionController, currentLeague, currentTier, isLastTier, delegate()
			{
					introAnimFinished = true; 
			}));

			while(!skyClearAnimfinished || !introAnimFinished)
			{
				yield return 0;
			}

			onFinish();
		}

		/// <summary>
		/// Copies the container's world position, so the button stays in the same place whatever
		/// its parent.
		/// </summary>
		private void InsertFinishButtonTo(Transform toTransform)
		{
			mapFinishButton.transform.SetParent(toTransform);
			mapFinishButton.transform.position = mapFinishButtonContainer.position;
		}

		MapFinishButton CreateAndInsertMapFinishButton()
		{
			mapFinishButtonContainer = gameObject.FindDeep("FinishButtonContainer").transform;

			MapFinishButton finishButton = factory.CreateMapFinishButton();
			finishButton.gameObject.transform.SetParent(mapFinishButtonContainer);
			finishButton.gameObject.transform.localPosition = Vector3.zero;

			return finishButton;
		}

		/// <summary>
		/// Applies the same cancellation when the scene was opened with CancelAutomaticActions set
		/// to "versuswindow".
		/// </summary>
		private void OnMapSceneInitialize(MapSceneController mapSceneController) 
		{
			// Fail Safe!
			if (mapSceneController.Params.ContainsKey("CancelAutomaticActions"))
			{
				if (mapSceneController.Params["CancelAutomaticActions"] == "versuswindow")
				{
					CancelAutomaticActions ("versuswindow");
				}
			}
		}

		/// <summary>
		/// Runs every frame and only ever deactivates the map; reactivation comes from Show or
		/// SetMapActive.
		/// </summary>
		private void Update()
		{
			if (App.Root.Instance.UiManager.GetController<Lib.Ui.MainFrameController>().MiddleContent<PveContentController> () == null) 
			{
				SetMapActive (false);
			}
		}

		/// <summary>
		/// Skipped while the application is quitting; otherwise undoes the subscriptions made in
		/// Initialize.
		/// </summary>
		private void OnDestroy()
		{
			if (App.Root.IsQuitting == false)
			{
				if (App.Root.Instance.Session.User.Events != null)
					App.Root.Instance.Session.User.Events.OnQuestProgressUpdated	-= mapView.OnQuestsUpdated;

				Lib.Ui.Evt.Event.Unregister(handler.OnEventReceived);

				MapSceneController mainSceneController = FindObjectOfType<MapSceneController>();
				if(mainSceneController != null)
					mainSceneController.OnInitialize -= OnMapSceneInitialize;
			}
		}
	}
}
