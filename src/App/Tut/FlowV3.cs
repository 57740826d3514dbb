/*
 * Limits the tutorial flow to ep00_main00, replacing the list the base constructor built.
 */
using System.Collections.Generic;
using App.Ui;
using Lib.Ui.Evt;
using App.Vis;
using App.Battle;
using App.Db;
using Lib.Ui;

namespace App.Tut {
	public sealed class FlowV3 : FlowV2 {

		public FlowV3() {
			FlowMissions = new List<string>(1);
			FlowMissions.Add ("ep00_main00");

			SetMissionIndex ();
		}
	}
}
