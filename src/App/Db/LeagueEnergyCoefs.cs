/*
 * Data record holding a recharge coefficient and an initial energy value.
 */
namespace App.Db
{
    public class LeagueEnergyCoefs
	{
		public float RechargeCoef;

		public int InitialEnergy;
	}
}
