/*
 * Builds the missions for one map region and wires them to the map. Init runs a fixed sequence: it
 * copies the given mission ids onto the view's PvP and PvE slots, initialises the view, and
 * creates a mission for each PvP slot and each PvE slot that has an id. It then loads each
 * mission's data from the database together with the map progress, and subscribes the map handler
 * to every mission's click. The order matters because mission creation reads the slot ids that
 * ApplySlotsIds has just written.
 */
using App.Db;
using App.Usr;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Map
{
	public class MapRegionController : MonoBehaviour, IMapRegionController
	{
		[SerializeField] public MapRegionView View;
		[SerializeField] private List<Variant> Variants;

		/// <summary>
		/// Created in Init from the database data and used only by LoadMissions.
		/// </summary>
		private MissionFromDbLoader loader;
		/// <summary>
		/// PvE missions. Slots without an id get no entry here.
		/// </summary>
		private List<BaseMission> sideMissions;
		/// <summary>
		/// PvP missions, one for every PvP slot, in slot order.
		/// </summary>
		private List<BaseMission> mainMissions;
		private MapProgress mapProgress;
		private IMapFactory mapFactory;
		private IMapHandler mapHandler;

		private string variant;
		public string Variant { get { return variant; } }

		public void Init(IMapFactory factory, IMapHandler handler, IData dbData, MapProgress mapProgress, List<string> pvpMissionIds, List<string> pveMissionIds)
		{
			mapFactory = factory;
			mapHandler = handler;
			this.mapProgress = mapProgress;

			loader = new MissionFromDbLoader(dbData);

			ApplySlotsIds(pvpMissionIds, pveMissionIds);
			View.Init();
			CreateMissions();
			LoadMissions();
		    ConnectHandlers();
		}

	    /// <summary>
	    /// Only the tier and the tier total reach the view.
	    /// </summary>
	    public void SetLeagueTier(int league, int tier, int tiersTotal)
	    {
	        View.SetLeagueTierVisuals(tier, tiersTotal);
	    }

		/// <summary>
		/// Returns a new list each call, with main missions first and then side missions, so
		/// callers can change it without touching the controller's lists.
		/// </summary>
		public List<BaseMission> GetMissions()
		{
			List<BaseMission> missions = new List<BaseMission>(mainMissions.Count + sideMissions.Count);
			mainMissions.ForEach(x => missions.Add(x));
			sideMissions.ForEach(x => missions.Add(x));
			return missions;
		}

	    /// <summary>
	    /// Returns null when no mission has the id, because Find on a list of reference types
	    /// returns default.
	    /// </summary>
	    public BaseMission GetMission(string missionId)
	    {
            return GetMissions().Find(x => x.Id == missionId);
	    }

		/// <summary>
		/// Only as many slots as there are ids (or slots, if fewer) are overwritten. For example, 3
		/// PvP ids and 5 PvP slots assign ids to slots 0 to 2, and slots 3 and 4 keep whatever Id
		/// they already had.
		/// </summary>
		private void ApplySlotsIds(List<string> pvpMissionIds, List<string> pveMissionIds)
		{
			int pvpFromProgressSize = Math.Min(pvpMissionIds.Count, View.PvpSlots.Count);
			int pveFromProgressSize = Math.Min(pveMissionIds.Count, View.PveSlots.Count);

			for (int i = 0; i < pvpFromProgressSize; ++i)
			{
				View.PvpSlots[i].Id = pvpMissionIds[i];
				View.PvpSlots[i].gameObject.name = "Slot_" + pvpMissionIds[i];
			}
			for (int i = 0; i < pveFromProgressSize; ++i)
			{
				View.PveSlots[i].Id = pveMissionIds[i];
				View.PveSlots[i].gameObject.name = "Slot_" + pveMissionIds[i];
			}
		}

		private void CreateMissions()
		{
			sideMissions = new List<BaseMission>();
			mainMissions = new List<BaseMission>();

			for (int i = 0; i < View.PvpSlots.Count; ++i)
			{
				MapSlot slot = View.PvpSlots[i];
				// The factory receives the slot index and the total slot count along with the
				// slot's own type and id.
				BaseMission mission = mapFactory.CreateMission(slot.Pvp, slot.Id, i, View.PvpSlots.Count);
				mainMissions.Add(mission);
				slot.InsertMission(mission);
			}

			for (int i = 0; i < View.PveSlots.Count; ++i)
			{
				MapSlot slot = View.PveSlots[i];
				// A PvE slot counts as unlocked only when ApplySlotsIds gave it a non-empty id.
				// Locked slots get no mission, and their camp island is hidden.
				bool hasUnlocked = !string.IsNullOrEmpty(slot.Id);
				if (hasUnlocked)
				{
					BaseMission mission = mapFactory.CreateMission(slot.Pvp, slot.Id, i, View.PveSlots.Count);
					sideMissions.Add(mission);
					slot.InsertMission(mission);
				}
				View.SetCampIslandVisible(i, hasUnlocked);
			}
		}

		private void LoadMissions()
		{
			// Side and main missions go through different loader methods, both given the same map
			// progress.
			sideMissions.ForEach(x => loader.LoadSideMission(x, mapProgress));
			mainMissions.ForEach(x => loader.LoadMainMission(x, mapProgress));
		}

	    private void ConnectHandlers()
	    {
            // Both lists report clicks to the same handler method.
            mainMissions.ForEach(x => x.OnClick += mapHandler.OnMissionClick);
            sideMissions.ForEach(x => x.OnClick += mapHandler.OnMissionClick);
	    }

		public void SetVariant(string name)
		{
			VariantApplicator applicator = new VariantApplicator();
			// Stores whatever name the applicator returns for the requested name and the
			// serialized variants.
			variant = applicator.Apply(Variants, name);
		}

		/// <summary>
		/// Moves the whole region GameObject. The swiper drives this during drags and swipe
		/// animations.
		/// </summary>
		public Vector3 Position { get { return transform.position; } set { transform.position = value; } }
		/// <summary>
		/// The width in Size.x bounds how far the region may be dragged.
		/// </summary>
		public Vector3 Size { get { return View.Border.size; } }
	}
}
