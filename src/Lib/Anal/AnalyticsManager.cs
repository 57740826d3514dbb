using System.Collections.Generic;
using System;
using UnityEngine;
using App;
using App.Usr;
using System.Linq;
using App.Usr.Data;
using App.Battle.Components;
using App.Net.Api;
using Infinario;
using App.Battle;
using App.Vis;
using App.Db;
using Facebook.Unity;

namespace Lib.Anal
{

	public class AnalyticsManager
	{
		private static string PROD_TOKEN = "YOUR_INFINARIO_PROD_TOKEN";
		private static string DEV_TOKEN = "YOUR_INFINARIO_DEV_TOKEN";

		#region SINGLETON

		private static AnalyticsManager instance;

		private Infinario.Infinario infinario;

		public static AnalyticsManager Instance{
			get{
				if (instance == null) {
					instance = new AnalyticsManager ();
				}
				return instance;
			}
		}

		private AnalyticsManager ()
		{
			infinario = Infinario.Infinario.GetInstance ();
			// Test builds report to the dev token and all others to the prod token.
			infinario.Initialize (Version_Platform.Test() ? DEV_TOKEN : PROD_TOKEN);
		}

		#endregion

		/// <summary>
		/// The standard data.
		/// Those are sent for every event.
		/// </summary>
		/// <returns>The standard data.</returns>
		public Dictionary<String,object> getStandardData ()
		{
			Dictionary<String,object> data = new Dictionary<string, object> {
				{ "game_version", Version_Platform.Version ()},
				{ "game_bundle_code",Version_Platform.BundleCode().ToString ()}
			};

			if(Version_Platform.Test())
				data.Add("dev", true);
				
			// User fields are added only when a session user exists. Events sent earlier carry
			// only the version fields, plus "dev" in test builds.
			if (Root.Instance != null && Root.Instance.Session != null && Root.Instance.Session.User!=null) 
			{
				User user = Root.Instance.Session.User;
				// Finished missions, minus Missions entries whose key starts with "ep00", plus
				// one. For example, 12 finished and 3 "ep00" entries gives 10.
				data.Add ("current_level", user.GetFinishedMissionCount() - user.Data.Missions.Where(m => m.Key.StartsWith("ep00")).Count () +1);
				data.Add ("user_level", user.Level);
				data.Add ("coins_balance", user.Profile.SoftCurrency);
				data.Add ("gems_balance", user.Profile.HardCurrency);
				data.Add ("xp_balance", user.Profile.CurrentXp);
				data.Add ("stamina_balance", user.Profile.Stamina.Value);
				data.Add ("stamina_max", user.Profile.Stamina.MaxValue);
				data.Add ("trophies_balance", user.Profile.Trophies);
				data.Add ("session_number", user.Profile.AnalyticsData.SessionNumber);
				// TimeInGame is divided by 1000, so 90000 is sent as 90.
				data.Add ("time_in_game", user.Profile.AnalyticsData.TimeInGame/1000);
				data.Add ("pvp_matches_played", user.Profile.AnalyticsData.PvpMatchesPlayed);
				data.Add ("pve_matches_played", user.Profile.AnalyticsData.PveMatchesPlayed);
				data.Add ("team_power", user.Profile.TeamPower);
			}

			return data;
		}

		/// <summary>
		/// Track the specified type with standard data only.
		/// </summary>
		/// <param name="type">Type.</param>
		public void Track (string type)
		{
			infinario.Track (type, getStandardData());
		}

		/// <summary>
		/// Track the specified type and data.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="data">Data.</param>
		public void Track (string type, Dictionary<string, object> data)
		{
			//merge with standard data
			foreach (var entry in getStandardData ()) {
				if (!data.ContainsKey (entry.Key)) {
					data.Add (entry.Key, entry.Value);
				}
			}

			infinario.Track (type, data);
		}


		#region session stuff
		/// <summary>
		/// Sessions the start.
		/// </summary>
		/// <param name="userId">User identifier.</param>
		public void SessionStart (string userId)
		{
			infinario.Identify (userId);
			infinario.TrackSessionStart (getStandardData ());
			sessionStarted = true;
		}


		/// <summary>
		/// Sessions the end.
		/// </summary>
		public void SessionEnd ()
		{
			infinario.TrackSessionEnd (getStandardData ());
		}

		/// <summary>
		/// Sessions the pause.
		/// </summary>
		/// <param name="paused">If set to <c>true</c> paused.</param>
		public void SessionPause (bool paused)
		{
			// Pause changes before SessionStart are ignored.
			if (!sessionStarted)
				return;

			infinario.SessionStatus (paused);
		}
		#endregion

		/// <summary>
		/// Raises the restart event. Sets the context for next track
		/// </summary>
		public void OnLevelRestart ()
		{
			levelStartSource = "restart";
		}

		/// <summary>
		/// Raises the map enter event. Sets the context for next track
		/// </summary>
		public void OnMapEnter ()
		{
			levelStartSource = "map";
		}


		#region generic METHODS
		/// <summary>
		/// Tracks the tutorial step finish
		/// </summary>
		/// <param name="partId">Part id.</param>
		/// <param name="final">If set to <c>true</c> this is last tutorial part.</param>
		public void TrackTutorialPartFinished (string partId, bool final)
		{
			Dictionary<String,object> data = new Dictionary<string, object> {
				{ "part",partId},
				{ "final",final}
			};

			Track ("tutorial_step", data);
		}

		/// <summary>
		/// Tracks the notification open.
		/// </summary>
		/// <param name="type">Notification type.</param>
		/// <param name="message">Notification message.</param>
		public void TrackNotificationOpen (string type, string message)
		{
			Dictionary<String,object> data = new Dictionary<string, object> {
				{ "type",type},
				{ "message",message}
			};

			Track ("notification_open", data);
		}

		/// <summary>
		/// Tracks how long the arena window took to load.
		/// </summary>
		/// <param name="seconds">Load time in seconds.</param>
		public void TrackArenaLoadTime (float seconds)
		{
			Track ("arena_load_time", new Dictionary<string, object> { { "time", seconds } });
		}

		/// <summary>
		/// Tracks how long filling the ui object pools took.
		/// </summary>
		/// <param name="seconds">Pooling time in seconds.</param>
		public void TrackPoolingTime (float seconds)
		{
			Track ("pooling_time", new Dictionary<string, object> { { "time", seconds } });
		}

		private void AddUnitData(Dictionary<String,object> data, CardInfo unit){
			data.Add ("unit_id",unit.DefinitionId);
			data.Add ("unit_stars",unit.Stars);
			data.Add ("unit_level",unit.Level);
			data.Add ("unit_type",unit.Definition.UnitType);
			data.Add ("unit_perks",string.Join(",",unit.EquippedPerks.ToArray()));
			data.Add ("unit_energy_cost",unit.Cost);
		}

		private List<string> getUnitTypes(List<UnitStats> units){
			List<string> roles = new List<string> ();
			units.ForEach (unit => {
				roles.Add(Root.Instance.Session.User.Data.Units[unit.OriginalId].UnitType);
			});
			// Sorting makes the joined roles string independent of team order.
			roles.Sort ();
			return roles;
		}
		#endregion

		#region LEVELS METHODS
		/// <summary>
		/// Tracks the start level.
		/// </summary>
		/// <param name="battleParams">Battle params.</param>
		/// <param name="battleLogic">Battle logic.</param>
		/// <param name="battleConfig">Battle config.</param>
		/// <param name="enemy">Enemy. Used when pvp battle</param>
		public void TrackLevelStart (SelectedBattleParams battleParams, BattleLogic battleLogic, BattleConfig battleConfig, UserInfo enemy)
		{
			Mission mission = Root.Instance.Session.User.Data.Missions [battleConfig.Level.MissionId];

			Dictionary<String,object> data = new Dictionary<string, object> {
				{ "level_mode",battleParams.Mode.ToString() },
				{ "level_finished_missions", Root.Instance.Session.User.GetFinishedMissionCount() },
				{ "level_units",battleConfig.Player.Team.Select (unit => unit.OriginalId).ToList ()},
				{ "level_player_total_hitpoints",battleConfig.Player.Stats.Health},
				{ "level_enemy_total_hitpoints",battleConfig.Enemy.Stats.Health},
				{ "level_player_unitroles",string.Join(",",getUnitTypes(battleConfig.Player.Team).ToArray())},
				{ "level_enemy_unitroles",string.Join(",",getUnitTypes(battleConfig.Enemy.Team).ToArray())}
			};		

			if (battleParams.Mode == BattleModes.Pve) {
				// This is set by OnMapEnter or OnLevelRestart and starts as "map". It is not reset
				// after use, so it keeps its last value for later story levels.
				data.Add ("level_start_cause", levelStartSource);
				data.Add ("level_name", battleConfig.Level.MissionId);
				data.Add ("level_number", mission.Order);
			} else {
				data.Add ("level_start_cause", "versus");
				data.Add ("level_enemy_name",enemy.Id);
				data.Add ("level_enemy_trophies",enemy.LastKnownTrophies);
				data.Add ("level_enemy_level",enemy.LastKnownLevel);
				data.Add ("level_revenge",battleParams.Revenge);
				data.Add ("level_retry",battleParams.Retry);
				int enemyPower = 0;
				// Stars are looked up in the local user's unit data by the enemy unit's Id. For
				// example, enemy units with 3, 2 and 5 stars give 10.
				enemy.Units.ForEach (unit => {
					enemyPower+= Root.Instance.Session.User.Data.Units[unit.Id].Stars;
				});
				data.Add ("level_enemy_power", enemyPower);
			}

			//add team data
			Root.Instance.Session.User.GetTeam(0).ForEach (unit => {
				if(unit!=null){
					var copiedData = data.ToDictionary (entry => entry.Key, 
						entry => entry.Value);
					AddUnitData(copiedData,unit);
					Track("level_start_unit",copiedData);
				}
			});

			// Track merges the standard fields into this same dictionary. The OnLevelEnd handlers
			// and the FB and AppsFlyer calls below therefore see those fields with their values
			// from level start.
			Track ("level_start", data);

			// All three handlers share the same data dictionary. OnLevelEnd records only the first
			// outcome that fires, so later loss, victory or quit events for this battle are
			// ignored.
			battleLogic.Events.OnLoss += (record) => {OnLevelEnd(data,battleLogic,battleConfig,"failed",record.Record);};


			battleLogic.Events.OnVictory += (record) => {OnLevelEnd(data,battleLogic,battleConfig,"passed",record.Record);};
			battleLogic.Events.OnQuit += (record) => {OnLevelEnd(data,battleLogic,battleConfig,"not finished",record.Record);};

			//facebook event
			FB.LogAppEvent("level_start", 1, data);
			// AppsFlyer takes string values, so each value is converted with ToString.
			AppsFlyer.trackRichEvent("level_start",data.ToDictionary(k => k.Key, k =>k.Value.ToString()));
		}

		/// <summary>
		/// Raises the level end.
		/// </summary>
		public void OnLevelEnd(Dictionary<String,object> data,BattleLogic battleLogic, BattleConfig battleConfig, string result,MissionRecordData record){
			// The key acts as a once-only flag. It is set by whichever of loss, victory or quit
			// fires first.
			if (!data.ContainsKey ("level_result")) {
				data.Add ("level_result",result);
				data.Add ("level_duration",battleLogic.PlayTime);

				data.Add ("level_player_end_hitpoints",(battleLogic.Manager.EntityHas(battleLogic.PlayerId,battleLogic.Lookup.Health.Id)?battleLogic.Lookup.Health[battleLogic.PlayerId]:0));
				data.Add ("level_enemy_end_hitpoints",(battleLogic.Manager.EntityHas(battleLogic.EnemyId,battleLogic.Lookup.Health.Id)?battleLogic.Lookup.Health[battleLogic.EnemyId]:0));

				levelAnalyticsData = data;

				// Only a quit is sent right away. A pass or fail waits until one of the
				// TrackLevelEnd overloads is called.
				if(result.Equals("not finished")){
					TrackLevelEnd();
				}
			}


		}

		public void TrackLevelEnd(FinishPvpMissionResponse response)
		{
			TrackLevelEnd ();
		}
		public void TrackLevelEnd(FinishMissionResponse response)
		{
			TrackLevelEnd ();
		}
		/// <summary>
		/// Tracks the level end.
		/// </summary>
		private void TrackLevelEnd ()
		{  
			// Keys already in the data win in Track. Because level_start already stored the
			// standard fields here, level_end keeps those start-time values.
			Track ("level_end", levelAnalyticsData);
			Root.Instance.Session.User.GetTeam(0).ForEach (unit => {
				if(unit!=null){
					var copiedData = levelAnalyticsData.ToDictionary (entry => entry.Key, 
						entry => entry.Value);
					AddUnitData(copiedData,unit);
					Track("level_end_unit",copiedData);
				}
			});

			//fb event
			FB.LogAppEvent("level_end", 1, levelAnalyticsData);
			AppsFlyer.trackRichEvent("level_end",levelAnalyticsData.ToDictionary(k => k.Key, k =>k.Value.ToString()));
		}

		private string levelStartSource = "map";

		private bool sessionStarted = false;


		private Dictionary<String,object> levelAnalyticsData;
		#endregion


	}
}
