namespace App.Ui
{
    public static class CRArenaDefs
    {
        /// <summary>
        /// The first three match Usr.Data.ChestSlot.Status (Locked, Unlocking, Ready), which is cast
        /// to this type.
        /// </summary>
        public enum ChestSlotState { Locked = 0, Unlocking = 1, Open = 2, Empty, LockedForGems }
    }
}
