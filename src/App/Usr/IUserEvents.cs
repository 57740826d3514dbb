/*
 * Change notifications for a user. C# events can only be raised inside the class that declares
 * them, so each of the twelve events is paired with a public Fire method that outside code calls
 * instead. Unit events carry a unit id string, or a list of ids when units are added. Level and XP
 * events carry an int, and the rest carry nothing.
 */
using System.Collections.Generic;

namespace App.Usr
{
    public interface IUserEvents
    {
        event System.Action<string> OnUnitRemoved;
        event System.Action<List<string>> OnUnitsAdded;
        event System.Action<string> OnUnitUpdated;
        event System.Action<string> OnUnitPromoted;
        event System.Action<string> OnUnitLeveledUp;
        event System.Action<int> OnLeveledUp;
        event System.Action<int> OnXpChanged;

        event System.Action OnCurrencyChanged;
        event System.Action OnInboxUpdated;
        event System.Action OnVisualChanged;
        event System.Action OnQuestProgressUpdated;
        event System.Action OnFreeShopItemClaimed;

        void FireUnitRemoved(string unitId);
        void FireUnitsAdded(List<string> unitIds);
        void FireUnitUpdated(string unitId);
        void FireUnitPromoted(string unitId);
        void FireUnitLeveledUp(string unitId);
        void FireLeveledUp(int level);
        void FireXpChanged(int xp);

        void FireCurrencyChanged();
        void FireInboxUpdated();
        void FireVisualChanged();
        void FireQuestProgressUpdated();
        void FireFreeShopItemClaimed();
    }
}
