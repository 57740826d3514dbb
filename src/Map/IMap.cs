/*
 * Controls the world map: showing and activating it, enabling swipes, stepping or animating
 * between regions, cancelling named automatic actions, and a mission-selection coroutine that
 * calls back when done.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Map
{
    public interface IMap
    {
        bool Active { get; }
        IMapFactory Factory { get; }
        IMapHandler Handler { get; }

        void CancelAutomaticActions(String name);
        MapRegionController RegionController { get; }
        bool SwipeEnabled { get; set; }
        void Show(bool show);
        void ShowNextRegion();
        void ShowPreviousRegion();
        void AnimateToPreviousRegion( bool instant = false );
        void AnimateToNextRegion( bool instant = false );
        void SetMapActive(bool active);
        IEnumerator SelectNewMissionAnim( string missionId, Action finished );
    }
}
