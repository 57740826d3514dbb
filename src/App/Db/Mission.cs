/*
 * Runtime mission built by DbConverter.ConvertMissions. The constructor makes sure Cost is never
 * null, though ConvertMissions replaces it with its own Cost holding Stamina. ConvertMissions does
 * not set League, Tier or MapIcon, so after conversion they hold 0, 0 and null.
 */
namespace App.Db {
	public class Mission {
		public string Id {
			get;
			set;
		}
		public int Order {
			get;
			set;
		}
		public string Name {
			get;
			set;
		}
		public string EpisodeId {
			get;
			set;
		}
		public string EnvironmentId {
			get;
			set;
		}
		public string PreviousMissionId {
			get;
			set;
		}
		public MissionTypes MissionType {
			get;
			set;
		}
		public Cost Cost {
			get;
			set;
		}
		public int Length {
			get;
			set;
		}
		public int EnemyLevel {
			get;
			set;
		}
		public EnemyDefinition EnemyTeam {
			get;
			set;
		}
		public int EnrageTimer {
			get;
			set;
		}
		public string SpecialCardReward {
			get;
			set;
		}
		public int League {
			get;
			set;
		}
		public int Tier {
			get;
			set;
		}
		public string MapIcon {
			get;
			set;
		}
		public Mission() {
			this.Cost = new Cost ();
		}
	}
}
