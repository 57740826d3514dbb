/*
 * Wraps one seeded System.Random so every battle draw comes from a single sequence. Init must run
 * before any Next call, because rng is null until then.
 */
using System;

namespace App.Battle
{
	public class BattleRandom
	{
		private Random rng;

		public void Init(int seed)
		{
			rng = new Random (seed);
		}

		public int Next()
		{
			return rng.Next ();
		}

		public int Next(int range)
		{
			return rng.Next (range);
		}

		public int Next(int minValue, int maxValue)
		{
			return rng.Next (minValue, maxValue);
		}

		public double NextDouble()
		{
			return rng.NextDouble ();
		}

		public void NextBytes(byte[] buffer)
		{
			rng.NextBytes (buffer);
		}
	}
}
