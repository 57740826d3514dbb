/*
 * Keeps the map screen's sky and league finish button in step with the region the player is
 * viewing. OnRegionChanged records the league and tier, which hold -1 until its first call, then
 * refreshes the finish button and its empowered state; OnQuestsUpdated repeats only the empowered
 * check once a region is known. LateUpdate moves the sky from the region controller's horizontal
 * offset every frame, except while the ClearSky coroutine runs. SetFinishButton must be called
 * before any region change, because the button is used directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Map {
    public class WorldMapView : MonoBehaviour {
        public PageCounterMapView PageCounterView;

        [SerializeField]
        private WorldMap worldMap;

        [SerializeField]
        private MapSky mapSky;

        private Coroutine clearSkyCoroutine;

        private LeagueTierPair currentLeagueTier = new LeagueTierPair(-1, -1);

        private App.Ui.MapSceneView mapSceneView;

        private MapFinishButton finishButton;
        public App.Ui.MapSceneView MapSceneView {
            get {
                return mapSceneView;
            }
        }

        public void SetMapSceneView(App.Ui.MapSceneView mapSceneView) {
            this.mapSceneView = mapSceneView;
        }

        void LateUpdate() {
            UpdateSky();
        }

        public void OnRegionChanged(IMapRegionController region, int league, int tier, bool lastTier) {
            currentLeagueTier.LeagueIndex = league;
            currentLeagueTier.TierIndex = tier;
            UpdateFinishButton(league, lastTier);
          
            OnQuestsUpdated();
        }

        public void SetSkyPosition(MapSky.Direction dir, float position01) {
            mapSky.SetPosition(dir, position01);
        }

        public IEnumerator ClearSky(System.Action onFinish) {
            App.Root.Instance.UiManager.ShowNetActionLoading(true);
            // The sky's own callback hides the loading indicator, and the coroutine is stored so
            // that UpdateSky stops moving the sky while it runs.
            clearSkyCoroutine = StartCoroutine(mapSky.ClearSky(() => App.Root.Instance.UiManager.HideNetActionLoading(), 0.05f));
            yield return clearSkyCoroutine;
            // Clearing the field lets LateUpdate resume sky updates before onFinish runs.
            clearSkyCoroutine = null;
            if (onFinish != null) {
                onFinish();
            }
        }

        public void OnRegionSwipedAway() {
        }

        public void SetFinishButton(MapFinishButton finishButton) {
            this.finishButton = finishButton;
        }

        private void UpdateFinishButton(int leagueIndex, bool isLastTier) {
            // The button appears only on the last tier of a league that is not finished yet.
            bool showFinishButton = isLastTier && !WorldMapUtils.IsLeagueFinished(leagueIndex);

            if (showFinishButton) {
                finishButton.SetVisible(true);

                // When the league can be finished, a FinishButtonUnlock component plays the unlock
                // and then raises the portal-unlocked event for the league and tier current at
                // that moment. Otherwise the lock animation plays, unless the button is already
                // locked.
                bool unlock = WorldMapUtils.CanFinishLeague(leagueIndex);

                if (unlock) {
                    var finishButtonUnlock = this.gameObject.AddComponent<FinishButtonUnlock>();
                    StartCoroutine(finishButtonUnlock.Play(finishButton, () => {
                        MapEventTrigger.TriggerPortalUnlocked(currentLeagueTier.LeagueIndex, currentLeagueTier.TierIndex);
                    }));
                } else if (!finishButton.Locked) {
                    StartCoroutine(finishButton.PlayLockAnim());
                }

                // OnRegionChanged calls OnQuestsUpdated right after this, which overwrites the
                // value and also requires CanFinishLeague. So after a region change the button is
                // empowered only when both conditions hold.
                bool mapFinished = WorldMapUtils.LeagueQuestsFinished(leagueIndex);
                finishButton.SetEnpowered(mapFinished);
            } else {
                finishButton.SetVisible(false);
            }

            // disable hole for button
            worldMap.RegionController.View.SetFinishButtonIslandVisible(showFinishButton);

        }

        private void UpdateSky() {
            //disable sky updating when there is a clear sky coroutine active
            if (clearSkyCoroutine == null) {
                if (worldMap.RegionController != null && !worldMap.MapEntering) {
                    // A region left of the origin uses direction 0 and one to the right uses 1;
                    // the amount is half the offset measured in region widths. Example: x = -5
                    // with width 20 gives direction 0 and 0.125.
                    MapSky.Direction dir = (MapSky.Direction)((worldMap.RegionController.Position.x < 0) ? 0 : 1);
                    mapSky.SetPosition(dir, Mathf.Abs(worldMap.RegionController.Position.x / worldMap.RegionController.Size.x) * 0.5f);
                }
            }
        }



        public void OnQuestsUpdated() {
            if (IsInitialized()) {
                bool allQuestsClaimed = WorldMapUtils.LeagueQuestsFinished(currentLeagueTier.LeagueIndex);
                bool missionsFinished = WorldMapUtils.CanFinishLeague(currentLeagueTier.LeagueIndex);
                finishButton.SetEnpowered(allQuestsClaimed && missionsFinished);
            }
        }

        /// <summary>
        /// Both indices stay -1 until OnRegionChanged runs, so quest updates that arrive before
        /// then are ignored.
        /// </summary>
        private bool IsInitialized() {
            return currentLeagueTier.LeagueIndex != -1 && currentLeagueTier.TierIndex != -1;
        }
    }
}
