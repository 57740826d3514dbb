/*
 * Loads one unit prefab per LoadUnits call, cycling through a fixed list of paths. The next index
 * is saved under "unitIndex", so the rotation carries over between sessions.
 */
using System.Collections.Generic;
using UnityEngine;
 
namespace App
{
    public static class LoadTest
    {
        private static int unitIndex = 0;

        public static List<string> Units = new List<string>() {
            "Prefabs/Battle/Units/Prototypes/Peasant1",
            "Prefabs/Battle/Units/Prototypes/Warrior1",
            "Prefabs/Battle/Characters/Prototypes/FrankenButtMiniBoss",
            "Prefabs/Battle/Units/Prototypes/Assassin1",
            "Prefabs/Battle/Units/Prototypes/Archer1",
            "Prefabs/Battle/Units/Prototypes/Kid1"
        };

        public static void LoadUnits()
        {
            // A stored index replaces the in-memory one and must lie between 0 and Units.Count -
            // 1.
            if (Root.Instance.DataSaver.HasKey("unitIndex"))
                unitIndex = Root.Instance.DataSaver.GetInt("unitIndex");

            Root.Instance.Res.LoadPrefab(Units[unitIndex]);

            // The index wraps round: with 6 entries, index 5 becomes (5 + 1) % 6 = 0.
            unitIndex = (unitIndex + 1) % Units.Count;
            Root.Instance.DataSaver.Save("unitIndex", unitIndex);
        }
    }
}
