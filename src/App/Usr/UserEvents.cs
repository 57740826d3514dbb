/*
 * Holds the user-related events, each with one Fire method that raises its event only when it has
 * at least one subscriber, so firing with no listeners does nothing. Handlers run synchronously
 * inside the Fire call, in the order they subscribed, so a change User makes before firing is
 * already in place when they run.
 */
using System;
using System.Collections.Generic;

namespace App.Usr
{
	public class UserEvents : IUserEvents
	{
		public UserEvents()
		{
		}

		public event Action<string> OnUnitRemoved;
		/// <summary>
		/// Carries the whole id list in one call rather than one event per unit.
		/// </summary>
		public event Action<List<string>> OnUnitsAdded;
		public event Action<string> OnUnitUpdated;
		public event Action<string> OnUnitPromoted;
		public event Action<string> OnUnitLeveledUp;
		public event Action OnInboxUpdated;
		public event Action<int> OnLeveledUp;
		public event Action OnCurrencyChanged;
		public event Action<int> OnXpChanged;
		public event Action OnVisualChanged;
		public event Action OnQuestProgressUpdated;
		public event Action OnFreeShopItemClaimed;

		public void FireUnitRemoved(string unitId)
		{
			if (OnUnitRemoved != null) OnUnitRemoved(unitId);
		}

		public void FireUnitsAdded(List<string> unitIds)
		{
			if (OnUnitsAdded != null) OnUnitsAdded(unitIds);
		}

		public void FireUnitUpdated(string unitId)
		{
			if (OnUnitUpdated != null) OnUnitUpdated(unitId);
		}

		public void FireUnitPromoted(string unitId)
		{
			if (OnUnitPromoted != null) OnUnitPromoted(unitId);
		}

		public void FireUnitLeveledUp(string unitId)
		{
			if (OnUnitLeveledUp != null) OnUnitLeveledUp(unitId);
		}

		public void FireLeveledUp(int level)
		{
			if (OnLeveledUp != null) OnLeveledUp(level);
		}

		public void FireXpChanged(int xp)
		{
			if (OnXpChanged != null) OnXpChanged(xp);
		}

		public void FireCurrencyChanged()
		{
			if (OnCurrencyChanged != null) OnCurrencyChanged();
		}

		public void FireInboxUpdated()
		{
			if (OnInboxUpdated != null) OnInboxUpdated();
		}

		public void FireVisualChanged()
		{
			if (OnVisualChanged != null) OnVisualChanged();
		}

		public void FireQuestProgressUpdated()
		{
			if (OnQuestProgressUpdated != null) OnQuestProgressUpdated();
		}

		public void FireFreeShopItemClaimed()
		{
			if (OnFreeShopItemClaimed != null) OnFreeShopItemClaimed();
		}
	}

}
