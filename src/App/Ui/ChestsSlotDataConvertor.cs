/*
 * Builds CRChestSlotData for the UI. Convert maps a user's chest slot plus its chest definition,
 * GetEmptySlot gives a blank slot, and the parameterless Convert returns a fixed list of six
 * slots. ChestSlotController uses the first two when loading, starting and emptying slots.
 */
using System.Collections.Generic;

namespace App.Ui
{
    public static class ChestsSlotDataConvertor
    {
        /// <summary>
        /// Copies slot and definition fields into one object and derives the durations. An
        /// unlocking slot whose time has passed is reported as Open already.
        /// </summary>
        public static CRChestSlotData Convert(Usr.Data.ChestSlot chestSlot, Db.SlotChestDefinition chestDef)
        {
            // The status is cast by numeric value, so Usr.Data.ChestSlot.Status and
            // CRArenaDefs.ChestSlotState must keep matching numbers. TotalOpenTime is
            // AvailableFrom minus UnlockingFrom. OpeningDuration turns Hours into milliseconds in
            // int arithmetic, so 3 hours gives 10,800,000, and the product fits an int only up to
            // 596 hours.
            var data = new CRChestSlotData()
            {
                State = (CRArenaDefs.ChestSlotState)chestSlot.ChestStatus,

                TotalOpenTime = chestSlot.AvailableFrom - chestSlot.UnlockingFrom,
                OpenningStartTime = chestSlot.UnlockingFrom,

                ChestName = chestDef.Name,
                OpenNowPrice = chestDef.SpeedUpCostHC,
                SlotIndex = chestSlot.SlotId,

                ChestId = chestSlot.ChestId,
                ChestType = chestDef.ChestType,
                ArenaIndex = chestSlot.FromLeague,

                ChestData = new CRChestData()
                {
                    CoinsMinCount = chestDef.MinSC,
                    CoinsMaxCount = chestDef.MaxSC,
                    GemsMinCount = chestDef.MinHC,
                    GemsMaxCount = chestDef.MaxHC,

                    HintCommon = chestDef.HintCommon,
                    HintRare = chestDef.HintRare,
                    HintEpic = chestDef.HintEpic,
                    HintLegendary = chestDef.HintLegendary,

                    OpeningDuration = chestDef.Hours * 60 * 60 * 1000
                }
            };

            // Same expiry rule as ChestSlotController.Update: elapsed time strictly above the
            // total makes the slot Open.
            if (data.State == CRArenaDefs.ChestSlotState.Unlocking)
            {
                var now = TimeUtils.UnixTimeNowMilliseconds();
                var currentTime = now - data.OpenningStartTime;

                if (currentTime > data.TotalOpenTime)
                {
                    data.State = CRArenaDefs.ChestSlotState.Open;
                    // A start time of -1 keeps ApplyData from arming the timer.
                    data.OpenningStartTime = -1;
                }
            }

            return data;
        }

        /// <summary>
        /// Blank slot in the Empty state. ChestId and ChestType stay null, and every count, index
        /// and time is zero, including OpeningDuration.
        /// </summary>
        public static CRChestSlotData GetEmptySlot()
        {
            var data = new CRChestSlotData()
            {
                State = CRArenaDefs.ChestSlotState.Empty,
                TotalOpenTime = 0,
                OpenningStartTime = 0,

                ChestName = string.Empty,
                OpenNowPrice = 0,

                ChestData = new CRChestData()
                {
                    CoinsMinCount = 0,
                    CoinsMaxCount = 0,
                    GemsMinCount = 0,
                    GemsMaxCount = 0,

                    HintCommon = 0,
                    HintRare = 0,
                    HintEpic = 0,
                    HintLegendary = 0
                }
            };

            return data;
        }

        /// <summary>
        /// Returns six hand-set slots: one Locked, one Unlocking, one Open and three Empty. All
        /// share the same price and coin and gem ranges, and SlotIndex, ChestId and ChestType keep
        /// their defaults.
        /// </summary>
        public static List<CRChestSlotData> Convert()
        {
            var slot1 = new CRChestSlotData()
            {
                State = CRArenaDefs.ChestSlotState.Locked,
                TotalOpenTime = 10800,
                OpenningStartTime = 0,

                ChestName = "STR_CHEST_SLOT_0",
                OpenNowPrice = 20,

                ChestData = new CRChestData()
                {
                    CoinsMinCount = 10,
                    CoinsMaxCount = 20,
                    GemsMinCount = 30,
                    GemsMaxCount = 40
                }
            };

            // Only this slot reads the clock, so its timer starts from the moment the list is
            // built.
            var slot2 = new CRChestSlotData()
            {
                State = CRArenaDefs.ChestSlotState.Unlocking,
                TotalOpenTime = 10800,
                OpenningStartTime = TimeUtils.UnixTimeNowMilliseconds(),

                ChestName = "STR_CHEST_SLOT_1",
                OpenNowPrice = 20,

                ChestData = new CRChestData()
                {
                    CoinsMinCount = 10,
                    CoinsMaxCount = 20,
                    GemsMinCount = 30,
                    GemsMaxCount = 40
                }
            };

            var slot3 = new CRChestSlotData()
            {
                State = CRArenaDefs.ChestSlotState.Open,
                TotalOpenTime = 10800,
                OpenningStartTime = 0,

                ChestName = "STR_CHEST_SLOT_2",
                OpenNowPrice = 20,

                ChestData = new CRChestData()
                {
                    CoinsMinCount = 10,
                    CoinsMaxCount = 20,
                    GemsMinCount = 30,
                    GemsMaxCount = 40
                }
            };

            var slot4 = new CRChestSlotData()
            {
                State = CRArenaDefs.ChestSlotState.Empty,
                TotalOpenTime = 0,
                OpenningStartTime = 0,

                ChestName = "STR_CHEST_SLOT_3",
                OpenNowPrice = 20,

                ChestData = new CRChestData()
                {
                    CoinsMinCount = 10,
                    CoinsMaxCount = 20,
                    GemsMinCount = 30,
                    GemsMaxCount = 40
                }
            };

            var slot5 = new CRChestSlotData()
            {
                State = CRArenaDefs.ChestSlotState.Empty,
                TotalOpenTime = 0,
                OpenningStartTime = 0,

                ChestName = "STR_CHEST_SLOT_4",
                OpenNowPrice = 20,

                ChestData = new CRChestData()
                {
                    CoinsMinCount = 10,
                    CoinsMaxCount = 20,
                    GemsMinCount = 30,
                    GemsMaxCount = 40
                }
            };

            var slot6 = new CRChestSlotData()
            {
                State = CRArenaDefs.ChestSlotState.Empty,
                TotalOpenTime = 0,
                OpenningStartTime = 0,

                ChestName = "STR_CHEST_SLOT_5",
                OpenNowPrice = 20,

                ChestData = new CRChestData()
                {
                    CoinsMinCount = 10,
                    CoinsMaxCount = 20,
                    GemsMinCount = 30,
                    GemsMaxCount = 40
                }
            };

            return new List<CRChestSlotData>()
            {
                slot1,
                slot2,
                slot3,
                slot4,
                slot5,
                slot6
            };
        }
    }
}
