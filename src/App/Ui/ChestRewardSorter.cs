/*
 * Orders rewards with coins first, then gems, then XP, then cards in the order of
 * PrototypeDefs.RarityList.
 */
using System;
using System.Collections.Generic;
using App.Vis;

namespace App.Ui {
    public static class ChestRewardSorter {
        public static void Sort(List<ChestRewardData> data) {
            // List.Sort is not stable, so rewards with equal priority may change order.
            data.Sort((x, y) => {
                var priorityX = GetPriority(x);
                var priorityY = GetPriority(y);
                return priorityX.CompareTo(priorityY);
            });
        }

        private static int GetPriority(ChestRewardData data) {
            if (data is ResourceData) {
                switch (data.Name) {
                    case "coin":
                        return 0;
                    case "gem":
                        return 1;
                    case "xp":
                        return 2;
                }
            }
            // A card's priority is its rarity index plus 3; for example, index 1 gives 4. A rarity
            // absent from the list gives -1 + 3 = 2.
            return Array.FindIndex(PrototypeDefs.RarityList(), x => x == (data as CardData).Rarity) + 3;
        }
    }
}
