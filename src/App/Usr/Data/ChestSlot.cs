/*
 * Data record for one chest slot: its id, unlock status, the chest it holds, three timestamps and
 * the league it came from.
 */
namespace App.Usr.Data
{
    public class ChestSlot
    {
        public int SlotId;

        //default Locked
        public enum Status { Locked = 0, Unlocking = 1, Ready = 2 };
        public Status ChestStatus;
        public long UnlockingFrom;
        public long AvailableFrom;
        public long ReceivedAt;
        public string ChestId;
        public int FromLeague;
    }
}
