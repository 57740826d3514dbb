/*
 * Turns on child objects whose names end in "_xmas" when the "xmas" experiment passes. For a
 * summoner visual this happens only on the player side; for a map region it always happens.
 * Objects are only switched on, never off.
 */
using System;
using UnityEngine;
using App.Vis;

namespace App
{
    public static class VisualExperimentModifier
    {
        private static readonly String XmasExperimentSuffix = "_xmas";

        public static void ModifySummonerVisual(Visual visual)
        {
            if (Root.Instance.Experimentation.Passes("xmas") && visual.Side == Battle.Components.CombatSide.Player)
            {
                EnableGameObjectsWithSuffix(visual.gameObject, XmasExperimentSuffix);
            }
        }

        public static void ModifyMapRegion(global::Map.MapRegionController region)
        {
            if (Root.Instance.Experimentation.Passes("xmas"))
            {
                EnableGameObjectsWithSuffix(region.gameObject, XmasExperimentSuffix);
            }
        }

        private static void EnableGameObjectsWithSuffix(GameObject go, string suffix)
        {
            // Passing true includes inactive objects; without it, objects that are switched off
            // could not be found and turned on.
            var children = go.GetComponentsInChildren<Transform>(true);
            var chilrenToModify = Array.FindAll(children, x => x.name.EndsWith(suffix));
            Array.ForEach(chilrenToModify, x => x.gameObject.SetActive(true));
        }

    }
}
