/*
 * Handles two network replies: a team update clears IsWaitingForTeamUpdate, and a shop chest
 * purchase passes the unit ids CardUtils derives from rewards and owned units to the new-units
 * helper.
 */
using System.Linq;
using System.Collections.Generic;

using Lib.Ui;

using App.Db;
using App.Ui;

namespace App
{
	public class PublicHandler
	{
		public void OnTeamUpdate(Net.Api.EmptyResponse res) {
            IsWaitingForTeamUpdate = false;
        }

		public void OnBuyShopChestResponse(Net.Api.BuyShopChestResponse resp, List<string> ownedUnits) {			
			var newUnits = CardUtils.GetNewUnitIdsFrom (resp.Rewards, ownedUnits);

			Ui.Data.NewUnitsHelper.AddNewUnits (newUnits.ToArray());
		}

		public bool IsWaitingForTeamUpdate { get; set; }
	}
}
