/*
 * Picks a vertical battle position for a unit visual between YBottom and YTop. It averages a
 * size-based height, where larger units sit higher, with a uniformly random height. The settings
 * fix the band and the area range used to scale the size. A band-occupancy search over the visual
 * manager's units of one side is also defined.
 */
using System.Collections.Generic;
using App.Battle.Components;
using Core;
using UnityEngine;

namespace App.Vis {
    public class UnitPositionGenerator
    {
        public class Settings {
            public int IntervalCounts;
            public float YTop;
            public float YBottom;

            public float MinUnitSize;
            public float MaxUnitSize;

        }

        Settings settings;
        BattleVisualManager visualManager;
        public UnitPositionGenerator(BattleVisualManager visualManager, Settings settings) {
            this.visualManager = visualManager;
            this.settings = settings;
        }

        /// <summary>
        /// Example: a size height of 5 and a random height of 8 give 6.5.
        /// </summary>
        public float Generate(Visual visual) {
            float sizeFactor = FindBestPosition_Size(visual);
            float randomFactor = FindBestPosition_Random();

            float outFactor = 0.5f * sizeFactor + 0.5f * randomFactor;
            return outFactor;
        }

        /// <summary>
        /// Normalizes the bounding-box area into the Min..Max range, capped at 1 but not floored,
        /// so an area below MinUnitSize maps below YBottom. Example with YTop 10, YBottom 0, Min 1,
        /// Max 5: area 3 gives factor 0.5 and height 5. A range of 0.01 or less uses 0.5, the
        /// midpoint.
        /// </summary>
        float FindBestPosition_Size(Visual visual) {
            Visual.BBox bbox = visual.Box(false);
            float size = bbox.Area;
            float sizeFactor = 0.5f;
            if(settings.MaxUnitSize - settings.MinUnitSize > 0.01f) {
                sizeFactor = (size - settings.MinUnitSize)/(settings.MaxUnitSize - settings.MinUnitSize);
            }
            sizeFactor = Mathf.Min(1, sizeFactor);

            return settings.YTop - (1-sizeFactor)*(settings.YTop - settings.YBottom);
        }

        float FindBestPosition_Random() {
            return UnityEngine.Random.Range(settings.YBottom, settings.YTop);
        }


        /// <summary>
        /// Counts units of the given side in equal bands measured down from YTop, clamping
        /// positions outside the range into the end bands. It returns the upper and lower edges of
        /// the least used band, and ties go to the band nearest the top. Example: YTop 10, YBottom
        /// 0 and 5 bands give width 2; a unit at 3 falls in band 3, and if that band is least used
        /// the result is (4, 2).
        /// </summary>
        KeyValuePair<float, float> FindBestPosition_Interval(CombatSide side) {
            System.Collections.Generic.List<int> counters = new System.Collections.Generic.List<int>(settings.IntervalCounts);
            for (int i = 0; i < settings.IntervalCounts; i++) {
                counters.Add(0);
            }
            float width = (settings.YTop - settings.YBottom)/settings.IntervalCounts;
            for (int i = 0; i < visualManager.VisualEntities.Count; i++) {
                Visual visual = visualManager.VisualEntities[i] as Visual;
                if(visual.Side == side && visual.Type == Visual.VisType.Unit) {
                    int interval = (int)((settings.YTop - visual.PositionY)/(settings.YTop - settings.YBottom)*settings.IntervalCounts);
                    interval = Mathf.Min(interval, settings.IntervalCounts - 1);
                    interval = Mathf.Max(0, interval);
                    counters[interval]++;
                }
            }
            int minUsage = int.MaxValue;
            int minIndex = 0;
            for (int i = 0; i < counters.Count; i++) {
                if(counters[i] < minUsage) {
                    minUsage = counters[i];
                    minIndex = i;
                }
            }
            float start = settings.YTop - minIndex*width;
            float end = start - width;
            return new KeyValuePair<float, float>(start, end);
        }
    }
}
