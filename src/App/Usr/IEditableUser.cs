/*
 * Mutable view of a user: it exposes data, profile and stamina, and lets callers add items, unit
 * counts and XP, check and make payments, and draw random ints and floats.
 */
using App.Db;
using App.Usr.Data;

namespace App.Usr {
	public interface IEditableUser
	{
		IData Data { get;}
		UserProfile Profile { get;}
		TimedCurrencyReplenish Stamina { get;}

		void AddItems (string itemId, int count);
		bool AddCountToUnit (CardInfo unit, int xp);
		bool CanPay (Cost cost);
		void Pay (Cost cost, int time);
		void AddXp (int xp);
		int RandomInt (int range);
		float RandomFloat ();
	}
}
