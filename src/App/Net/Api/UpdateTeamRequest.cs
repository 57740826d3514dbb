/*
 * Sends every team as a list of unit slots, each pairing a unit id with its slot number.
 */
using System.Collections.Generic;

namespace App.Net.Api {
    public class UpdateTeamRequest : ActionRequest {
        public List<List<UnitSlot>> Teams;

        public UpdateTeamRequest() : base("update_team") {
        }

        public class UnitSlot {
            public string Id;
            public int Slot;
        }
    }
}
