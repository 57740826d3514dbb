/*
 * Builds and drives the scrollable mission map. Init gathers every episode under
 * EpisodesTransform, builds a mission dictionary keyed by id, sets each mission up from saved
 * progress, attaches reward cards, sizes the MapCamera zoom limits and borders from the episodes'
 * combined bounds, and wires up touch and parallax listeners. Show relies on that state: it picks
 * and centers the selected mission, plays the unlock coroutine, updates arenas and starts content
 * loading. Update does nothing until Init has run; after that it feeds culling and touches and
 * applies a decaying inertial shift to the camera. The selection is saved under "SelectedMission"
 * and the last camera X under "MapPosition".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using App.Ui;
using App.Usr.Data;
using App.Vis;
using Core;
using Dbg;
using Lib;
using Lib.Vis;
using UnityEngine;
using UnityEngine.UI;
using Log = Dbg.Log;
using Object = UnityEngine.Object;
using Rnd = UnityEngine.Random;

namespace App.Map
{
	public class Map : MonoBehaviourGod
	{
		public const string LastMission = "ep02_main15";

		public Action<string> PreferredAnimationStarted;
		public Action<string> PreferredAnimationFinished;

		public GameObject MissionPrefab;

		/// <summary>
		/// Copy of the handler's enabled state taken in Awake.
		/// </summary>
		public bool MapOriginalEnableState;

		public bool VerticalScroll;

		/// <summary>
		/// Per-frame multiplier on cameraSpeed in Update; for example, speed 10 with 0.9 gives
		/// steps of 10, 9, 8.1 and so on.
		/// </summary>
		public float CameraSlownDown;

		/// <summary>
		/// Fraction of the full extent allowed at maximum zoom-in; with a max height of 20 and 0.5,
		/// MinHeight is 10.
		/// </summary>
		public float MaxZoomInCoef;

		public float EpisodeVisibilityRange;

		public MapCamera mapCamera;

		public Image fadeImage;

		public Transform EpisodesTransform;

		public bool OpenVersusFlag;

		private List<EpisodeController> episodes;

		/// <summary>
		/// Keyed by mission Id; when an id repeats across episodes, the first controller found is
		/// kept.
		/// </summary>
		[NonSerialized]
		public Dictionary<string, MissionController> missions;

		private List<MapParallaxLayer> parallaxLayers;

		/// <summary>
		/// Updated from camera MoveAction and written out in OnDestroy.
		/// </summary>
		private Vector2 lastCamPos;

		/// <summary>
		/// Scalar speed along cameraDir; Update shifts by it each frame while it stays above zero.
		/// </summary>
		public float cameraSpeed;

		public TouchManager touches;

		private bool mapEnabled;

		private MapHandler handler;

		private bool loadingFirstEpisodes;

		private IDynamicContentLoader mapContentLoader;

		/// <summary>
		/// Optional "ScrollIndent" object; when present, its X replaces the computed right edge of
		/// the map.
		/// </summary>
		private Transform maxScrollIndent;

		/// <summary>
		/// The setter pushes the flag to touches and handler so all three stay in step; the getter
		/// returns only the cached field.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return this.mapEnabled;
			}
			set
			{
				this.mapEnabled = value;
				this.touches.Enabled = value;
				this.handler.Enabled = value;
			}
		}

		public List<EpisodeController> Episodes
		{
			get { return this.episodes; }
		}

		public MissionController SelectedMission { get; private set; }
		private Vector2 size { get; set; }
		private Vector2 minCoord { get; set; }
		private Vector2 maxCoord { get; set; }
		public Vector3 cameraDir { get; set; }
		public bool Initialized { get; private set; }

		/// <summary>
		/// The handler is created before its Enabled value is read back as the initial map state.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			this.mapContentLoader = new DynamicContentLoader(this);
			this.handler = new MapHandler(this);
			this.touches = new TouchManager();
			this.missions = new Dictionary<string, MissionController>();
			this.mapEnabled = this.handler.Enabled;
			this.MapOriginalEnableState = this.mapEnabled;
			this.OpenVersusFlag = true;
		}

		/// <summary>
		/// Activating the episodes happens before positioning, so mission transforms are live when
		/// the camera is centered.
		/// </summary>
		public void Show(bool show)
		{
			this.EpisodesTransform.gameObject.SetActive(show);

			if (show)
			{
				this.SetDefaultPosition(null);
				this.StartCoroutine(new UnlockNewMission(this).Play((episodeId) => { }));
				this.InitArenas();
				this.mapContentLoader.DoInitialLoad();
			}
		}

		/// <summary>
		/// Order matters: InitEpisodes fills episodes and missions, which card assignment and the
		/// bounds in InitMap read; InitMap sets the Max sizes that SetDefaultZoom uses. Initialized
		/// is set first, so Update begins working from the next frame.
		/// </summary>
		public void Init(string overridenCenteredMission, bool moveTant = false)
		{
			Initialized = true;

			InitEpisodes();
			MapCardAssigner.AssignCardsToMissions(this);
			InitMap();
			SetToLandingUnlockedState(true);
			SetDefaultZoom();
			InitHandlers();
			InitParallaxLayers();
		}

		/// <summary>
		/// Unknown ids are ignored; the camera clamps the target to the map borders.
		/// </summary>
		public void CenterMapToMission(string missionId)
		{
			if (missions.ContainsKey(missionId))
			{
				var pos = missions[missionId].transform.position;
				mapCamera.SetPosition(new Vector2(pos.x, pos.y));
			}
		}

		/// <summary>
		/// Reads the controllers' own Selected flags rather than SelectedMission and returns the
		/// first match in dictionary order, or null.
		/// </summary>
		public MissionController GetSelectedMission()
		{
			foreach (var mission in missions)
			{
				if (mission.Value.Selected)
				{
					return mission.Value;
				}
			}

			return null;
		}

		/// <summary>
		/// GetComponentInChildren with true also finds inactive arenas, so an arena hidden earlier
		/// is shown once its required mission is finished.
		/// </summary>
		private void InitArenas()
		{
			for (int i = 0; i < Episodes.Count; i++)
			{
				Arena arenaInEpisode = Episodes[i].transform.GetComponentInChildren<Arena>(true);

				if (arenaInEpisode != null)
				{
					arenaInEpisode.SetActive(Root.Instance.Session.User.IsMissionFinished(arenaInEpisode.MissionRequirement));
				}
			}
		}

		/// <summary>
		/// Picks the Unlocked mission furthest right in world X, skipping null controllers or
		/// params; the strict comparison keeps the first found on ties, and null is returned if
		/// none is unlocked.
		/// </summary>
		private MissionController GetLastUnlockMission()
		{
			float maxPosX = float.MinValue;
			var lastUnlockMission = (MissionController) null;
			foreach (var mission in missions)
			{
				if (mission.Value == null || mission.Value.Param == null)
					continue;

				float posX = mission.Value.gameObject.transform.position.x;

				if (mission.Value.Param.State == Def.MissionState.Unlocked && posX > maxPosX)
				{
					lastUnlockMission = mission.Value;
					maxPosX = posX;
				}
			}

			return lastUnlockMission;
		}

		/// <summary>
		/// Unknown or Locked missions are ignored; anything else goes through the same click path
		/// as a tap.
		/// </summary>
		public void SelectMission(string missionId, bool ignorePointer = false)
		{
			if (this.missions.ContainsKey(missionId) && this.missions[missionId].Param.State != Def.MissionState.Locked)
			{
				this.handler.OnLevelClick(this.missions[missionId], ignorePointer);
			}
		}

		/// <summary>
		/// Every mission is deselected first, so at most one remains selected. An unknown id leaves
		/// all deselected while SelectedMission keeps its previous value.
		/// </summary>
		public void SetMissionSelected(string missionId, bool flagOnly, bool save = true)
		{
			if (save)
			{
				Root.Instance.DataSaver.Save("SelectedMission", missionId);
			}

			foreach (var mission in this.missions)
			{
				mission.Value.SetSelection(false, true, flagOnly);
			}

			if (this.missions.ContainsKey(missionId))
			{
				this.SelectedMission = this.missions[missionId];
				this.SelectedMission.SetSelection(true, true, flagOnly);
			}
			else
			{
				Debug.Log(missionId + " is missing");
			}
		}

		private void InitParallaxLayers()
		{
			// Only active layers in loaded scenes are found; each then follows every camera move.
			this.parallaxLayers = UnityEngine.Object.FindObjectsOfType<MapParallaxLayer>().ToList();

			this.parallaxLayers.ForEach(x =>
			{
				this.mapCamera.MoveAction += new Action<Vector3, Vector3>(x.OnCameraShift);
			});
		}

		private void InitHandlers()
		{
			this.touches.MoveGestureAction += new Action<Vector2, Vector2, int>(this.handler.OnTouchMove);
			this.touches.TouchUpAction += new Action<Vector2, int>(this.handler.OnTouchUp);
			this.touches.TouchDownAction += new Action<Vector2, int>(this.handler.OnTouchDown);
		}

		/// <summary>
		/// Rebuilds episodes and missions from scratch, then shows and initializes only missions
		/// that are arenas or present in the progress map.
		/// </summary>
		private void InitEpisodes()
		{
			GameObject scrollIndentGO = this.EpisodesTransform.gameObject.FindDeep("ScrollIndent");
			this.maxScrollIndent = scrollIndentGO != null ? scrollIndentGO.transform : null;

			var missionProgress = MapUtils.GetMapProgress();
			this.missions.Clear();
			this.episodes = new List<EpisodeController>(this.EpisodesTransform.childCount);

			// Each child of EpisodesTransform is treated as an episode and initialized with the
			// mission prefab before its controllers are read.
			for (int j = 0; j < this.EpisodesTransform.childCount; j++)
			{
				EpisodeController episode = this.EpisodesTransform.GetChild(j).GetComponent<EpisodeController>();
				episode.Init(this.MissionPrefab);
				this.episodes.Add(episode);

				for (int i = 0; i < episode.MissionCtrls.Count; i++)
				{
					if (!this.missions.ContainsKey(episode.MissionCtrls[i].Id))
					{
						this.missions.Add(episode.MissionCtrls[i].Id, episode.MissionCtrls[i]);
					}
					else
					{
						Log.Warning("Map - mission visual with key " + episode.MissionCtrls[i].Id + " already exists");
					}
				}
			}

			// Everything is hidden first; the next loop turns back on only what qualifies.
			foreach (var child in this.missions)
			{
				child.Value.gameObject.SetActive(false);
			}

			int k = 0;
			var missionsDb = Root.Instance.Session.User.Data.Missions;

			foreach (var child in this.missions)
			{
				// Arena missions are recognized by "arena" anywhere in their key and are shown
				// even without a progress entry.
				bool arena = child.Key.Contains("arena");

				if (!arena && !missionProgress.ContainsKey(child.Key))
				{
					child.Value.gameObject.SetActive(false);
					continue;
				}

				child.Value.gameObject.SetActive(true);

				if (arena)
				{
					child.Value.ClickAction += new Action<MissionController, bool>(this.handler.OnArenaClick);
					// The arena state is resolved from the id and the whole progress map rather
					// than from a single entry.
					child.Value.Init(ArenaStateResolver.Resolve(child.Value.Id, missionProgress));
					child.Value.FriendPhoto.InitFromFriendList(new List<UserInfo>());
				}
				else
				{
					// The user's saved mission record is passed when one exists, otherwise null.
					child.Value.Init(missionProgress[child.Key], missionsDb.ContainsKey(child.Key) ? missionsDb[child.Key] : null);
					child.Value.FriendPhoto.InitFromFriendList(new List<UserInfo>());
					SetMissionStars(child.Value, false);
					child.Value.ClickAction += new Action<MissionController, bool>(this.handler.OnLevelClick);
				}

				++k;
			}
		}

		/// <summary>
		/// The Cover object sits on the first episode; Init passes true, which hides it.
		/// </summary>
		private void SetToLandingUnlockedState(bool unlocked)
		{
			GameObject firstMap = this.episodes[0].gameObject;
			GameObject cover = firstMap.FindDeep("Cover");
			cover.SetActive(!unlocked);
		}

		private void SetMissionStars(MissionController missionController, bool animate)
		{
			missionController.StarController.SetVisible(false);
		}

		/// <summary>
		/// With horizontal scrolling, the full episode height becomes the max view height and
		/// widths follow the aspect ratio; for example, height 20, coefficient 0.5 and aspect 1.5
		/// give MaxHeight 20, MinHeight 10, MaxWidth 30 and MinWidth 15. Vertical scrolling does
		/// the same from the width.
		/// </summary>
		private void InitMap()
		{
			this.size = new Vector2(GetEpisodeWidth(), GetEpisodesHeight());

			if (!this.VerticalScroll)
			{
				mapCamera.MaxHeight = size.y;
				mapCamera.MinHeight = mapCamera.MaxHeight * MaxZoomInCoef;
				mapCamera.MaxWidth = mapCamera.MaxHeight * mapCamera.mapCamera.aspect;
				mapCamera.MinWidth = mapCamera.MinHeight * mapCamera.mapCamera.aspect;
			}
			else
			{
				mapCamera.MaxWidth = size.x;
				mapCamera.MinWidth = mapCamera.MaxWidth * MaxZoomInCoef;
				mapCamera.MaxHeight = mapCamera.MaxWidth * (1.0f / mapCamera.mapCamera.aspect);
				mapCamera.MinHeight = mapCamera.MinWidth * (1.0f / mapCamera.mapCamera.aspect);
			}

			this.minCoord = new Vector2(this.GetEpisodesMinCoordX(), this.GetEpisodesMinCoordY());
			this.maxCoord = new Vector2(this.GetEpisodesMaxCoordX(), this.GetEpisodesMaxCoordY());
			this.mapCamera.MinBorder = this.minCoord;
			this.mapCamera.MaxBorder = this.maxCoord;
			// Keeps lastCamPos in step with every camera move.
			this.mapCamera.MoveAction += new Action<Vector3, Vector3>(this.OnCameraPositionUpdate);
		}

		/// <summary>
		/// Without animation, the overlay snaps to opaque black; otherwise it fades in over 0.4
		/// seconds.
		/// </summary>
		public System.Collections.IEnumerator ShowBg(bool anim)
		{
			if (!anim)
			{
				this.fadeImage.color = Color.black;
				this.fadeImage.gameObject.SetActive(true);
				yield break;
			}

			yield return this.StartCoroutine(this.FadeBg(true, 0.4f));
		}

		/// <summary>
		/// With animation, it waits 0.4 seconds, then fades out over one second; without animation,
		/// it hides at once.
		/// </summary>
		public System.Collections.IEnumerator HideBg(bool anim)
		{
			if (!anim)
			{
				this.fadeImage.color = Color.black;
				this.fadeImage.gameObject.SetActive(false);

				yield break;
			}

			yield return new WaitForSeconds(0.4f);
			yield return this.StartCoroutine(this.FadeBg(false, 1f));
		}

		/// <summary>
		/// Alpha is the remaining time over the total time, inverted when darkening; with time 0.4,
		/// after 0.2 seconds the alpha is 0.5 either way. The RGB of the current colour is kept.
		/// </summary>
		public System.Collections.IEnumerator FadeBg(bool toDark, float time)
		{
			float totalTime = time;
			this.fadeImage.gameObject.SetActive(true);

			while (time >= 0f)
			{
				Color color = this.fadeImage.color;
				color.a = time / totalTime;

				if (toDark)
				{
					color.a = 1.0f - color.a;
				}

				this.fadeImage.color = color;
				time -= Time.deltaTime;
				yield return 0;
			}

			// The last frame can stop short of the end value, so a fade-out deactivates the image
			// and a fade-in forces alpha to 1.
			if (!toDark)
			{
				this.fadeImage.gameObject.SetActive(false);
			}
			else
			{
				Color color = this.fadeImage.color;
				color.a = 1.0f;
				this.fadeImage.color = color;
			}
		}

		private System.Collections.IEnumerator PreloadVisibleEnvironments()
		{
			yield break;
		}

		private void UpdateEpisodesCulling()
		{
			this.mapContentLoader.Update();
		}

		private void Update()
		{
			if (!Initialized)
			{
				return;
			}

			this.UpdateEpisodesCulling();
			this.touches.Update();

			if (this.cameraSpeed > 0f)
			{
				// Shift with clamping stops the inertia from carrying the view past the borders.
				this.mapCamera.Shift(this.cameraDir * this.cameraSpeed, true);
				this.cameraSpeed = this.cameraSpeed * this.CameraSlownDown;
			}
		}

		/// <summary>
		/// The right edge can come from ScrollIndent, so the width may differ from the episodes'
		/// own extent.
		/// </summary>
		private float GetEpisodeWidth()
		{
			return GetEpisodesMaxCoordX() - GetEpisodesMinCoordX();
		}

		private float GetEpisodesHeight()
		{
			return GetEpisodesMaxCoordY() - GetEpisodesMinCoordY();
		}

		/// <summary>
		/// Each episode's left edge is position plus offset minus half its size; position 10,
		/// offset 2 and size 8 give 8.
		/// </summary>
		private float GetEpisodesMinCoordX()
		{
			return this.episodes.Min(x => x.transform.position.x + x.Offset.x - x.Size.x * 0.5f);
		}

		private float GetEpisodesMaxCoordX()
		{
			return maxScrollIndent == null
				? this.episodes.Max(x => x.transform.position.x + x.Offset.x + x.Size.x * 0.5f)
				: maxScrollIndent.position.x;
		}

		private float GetEpisodesMinCoordY()
		{
			return this.episodes.Min(x => x.transform.position.y + x.Offset.y - x.Size.y * 0.5f);
		}

		private float GetEpisodesMaxCoordY()
		{
			return this.episodes.Max(x => x.transform.position.y + x.Offset.y + x.Size.y * 0.5f);
		}

		/// <summary>
		/// The mission to select comes from the saved selection first, then the rightmost unlocked
		/// mission, then "ep01_main01". An override replaces it only when moveTant is set and
		/// MapUtils.IsEpisodeFinished accepts it, and in that case the selection is not saved.
		/// </summary>
		private void SetDefaultPosition(string overridenCenteredMission, bool moveTant = false)
		{
			MissionController lastUnlockMission = this.GetLastUnlockMission();
			var hasSavedSelection = Root.Instance.DataSaver.HasKey("SelectedMission");
			string missionId = "ep01_main01";

			if (hasSavedSelection)
			{
				missionId = Root.Instance.DataSaver.GetString("SelectedMission");
			}
			else if (lastUnlockMission != null)
			{
				missionId = lastUnlockMission.Id;
			}

			bool save = true;

			if (!string.IsNullOrEmpty(overridenCenteredMission) && moveTant)
			{
				save = false;

				if (MapUtils.IsEpisodeFinished(overridenCenteredMission))
				{
					missionId = overridenCenteredMission;
				}
			}

			SetMissionSelected(missionId, false, save);

			// Centering uses a non-empty override even when it was not selected.
			if (!string.IsNullOrEmpty(overridenCenteredMission))
				missionId = overridenCenteredMission;

			if (missionId != "ep01_main01" && this.missions.ContainsKey(missionId))
			{
				// ограничено координатой X
				Vector3 camPos = this.mapCamera.Position;
				// An id not in missions uses the left-edge position below. Only X is changed, and
				// the clamp keeps the view inside the borders.
				camPos.x = this.missions[missionId].transform.position.x;
				this.mapCamera.SetPosition(camPos);
			}
			else
			{
				// Left edge, vertically centered; for minCoord (0,0) and maxCoord (100,20) this
				// asks for (0,10), and the clamp then moves X to half the view width.
				this.mapCamera.SetPosition(new Vector2(this.minCoord.x, this.minCoord.y + (this.maxCoord.y - this.minCoord.y) * 0.5f));
			}
		}

		/// <summary>
		/// Zooms fully out along the scroll axis.
		/// </summary>
		private void SetDefaultZoom()
		{
			if (!this.VerticalScroll)
			{
				mapCamera.SetHeight(mapCamera.MaxHeight);
			}
			else
			{
				mapCamera.SetWidth(mapCamera.MaxWidth);
			}
		}

		private void OnDestroy()
		{
			// Only the X coordinate is saved, and nothing is written while Root reports quitting.
			if (!Root.IsQuitting)
			{
				Root.Instance.DataSaver.Save("MapPosition", this.lastCamPos.x);
			}
		}

		private void OnCameraPositionUpdate(Vector3 shift, Vector3 newPos)
		{
			this.lastCamPos = newPos;
		}
	}
}
