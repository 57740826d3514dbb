/*
 * One step of a growing cost: a multiplier plus fixed hard and soft amounts.
 */
using System;

namespace App.Db
{
	public class CumulativeCost
	{
		public string Type;
		public float Coef;

		public int DirectHC;
		public int DirectSC;
	}
}
