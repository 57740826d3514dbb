/*
 * Energy tuning data: kill bonuses, optional time-based max-energy steps, optional non-linear
 * recharge entries keyed by rating and energy percentage, a cooldown overdrive coefficient and a
 * limited-amounts flag.
 */
using System.Collections.Generic;

namespace App.Db
{
    public class EnergyPreset
	{
		public float EnergyKillRefundBonus;

		public float EnergyKillChargeBonus;

		public bool EnergyStepsEnabled;

		public int EnergyStepsInitialMaxEnergy;

		public List<EnergyStep> EnergySteps;

        public bool NonLinearEnabled;

        public List<NonLinearEnergy> NonLinearEnergies;

        public float CooldownOverdriveCoef;

        public bool LimitedAmountsEnabled;

        public class EnergyStep
        {
            public int ElapsedTime;
            public int MaxEnergy;
        }

        public class NonLinearEnergy
        {
            public int Rating;
            public float BelowEnergyPercent;
            public float EnergyRechargeSpeedMs;
        }
    }
}
