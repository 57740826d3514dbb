/*
 * Arena content that reports whether any chest is unlocking and refreshes its locked chests.
 */
namespace App.Ui
{
    public interface ICRArenaContent
    {
        bool IsSomeChestUnlocking();
        void RefreshLockedChests();
    }
}
