/*
 * Plain record of a battle in progress: the mission id, the friend id and the list of unit ids.
 */
namespace App.Usr.Data {
	using Battle;
	using System.Collections.Generic;

	public class BattleProgress {
		public string MissionId;
		public string FriendId;
		public List<string> Units;
	}
}
