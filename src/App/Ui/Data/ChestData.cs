using System.Collections.Generic;

namespace App.Ui.Data
{
    /// <summary>
    /// Plain reward data. Drops maps an id to a count and starts empty, never null.
    /// </summary>
    public class ChestData
    {
        public string ChestId;
        public string ChestVisual;
        /// <summary>
        /// The chest slot the chest went to; -1 when every slot was full.
        /// </summary>
        public int SlotId;

        public Dictionary<string, int> Drops = new Dictionary<string, int>();

        public int UserXp;
        public int SC;
        public int HC;
        public int Trophies;
    }
}
