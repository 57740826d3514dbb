/*
 * Holds one chest slot's state, open timing in milliseconds, gem price and contents.
 * ChestsSlotDataConvertor builds it and ChestSlotController reads it.
 */
namespace App.Ui
{
    public class CRChestSlotData
    {
        public CRArenaDefs.ChestSlotState State;

        public long TotalOpenTime;
        public long OpenningStartTime;

        public string ChestName;
        public int OpenNowPrice;
        public int SlotIndex;

        public string ChestId;
        public string ChestType;
        public int ArenaIndex;

        public CRChestData ChestData;
    }
}
