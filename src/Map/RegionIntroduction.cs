/*
 * Plays a one-time intro the first time a region is shown and stores which regions were
 * introduced. RegionIntroductionSaveData holds a JSON list of region indices under the
 * "RegionIntroduction" key. Play checks WasRegionIntroducted, records the tier and then runs the
 * intro. The intro hides the missions and the finish button, pops the missions in one at a time,
 * then pops in or jumps out the finish button depending on lastTier. Init must supply the finish
 * button before Play runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lib;
using UnityEngine;
using App;
using Db = App.Db;

namespace Map
{
    // This is used only for serialization into data saver
    public class RegionIntroductionSaveData : Serializable
    {
        /// <summary>
        /// Only region indices are stored, not leagues, so an index introduced in one league also
        /// counts for another until the list is cleared.
        /// </summary>
        public List<int> RegionsIntroducted = new List<int>();

        public void Save()
        {
            App.Root.Instance.DataSaver.Save("RegionIntroduction", this);
        }

        public string Serialize()
        {
            // The whole save is just the index list as a JSON array, such as [1,3]. Init replaces
            // the list with the parsed array.
            return Newtonsoft.Json.JsonConvert.SerializeObject(RegionsIntroducted);
        }

        public void Init(string data)
        {
            RegionsIntroducted = Newtonsoft.Json.JsonConvert.DeserializeObject<List<int>>(data);
        }
    }

    public class RegionIntroduction : MonoBehaviour
    {
        private MapFinishButton mapFinishButton;

        public void Init(MapFinishButton mapFinishButton)
        {
            this.mapFinishButton = mapFinishButton;
        }
            
        public IEnumerator Play(IMapRegionController controller, int league, int tier, bool lastTier, Action onFinish)
        {
            if(!WasRegionIntroducted(league, tier))
            {
                // The region is recorded before the animation, so the intro won't repeat even if
                // it is interrupted.
                SaveRegionAsIntroduced(tier);
                yield return StartCoroutine(PlayRegionIntroduction(controller, lastTier));
            }

            if(onFinish != null)
            {
                onFinish();
            }
        }

        public void OnLeagueFinished()
        {
            ClearIntroductedRegions();
        }

        private IEnumerator PlayRegionIntroduction(IMapRegionController controller, bool isLastTier)
        {
            App.Root.Instance.UiManager.ShowNetActionLoading(true);
            // Waits one frame after showing the overlay before hiding the missions.
            yield return null;

            List<BaseMission> missions = controller.GetMissions();
            missions.ForEach(x => x.gameObject.SetActive(false));
            mapFinishButton.SetVisible(false);
            // Locked stays true for the whole intro and is cleared near its end.
            mapFinishButton.Locked = true;

            yield return new WaitForSeconds(1.0f);

            // Missions appear in the order GetMissions returns them, each after the previous popup
            // finishes, with a further 0.1 s wait.
            for (int i = 0; i < missions.Count; i++)
            {
                missions[i].gameObject.SetActive(true);
                yield return StartCoroutine(missions[i].PlayIntroducePopupAnim());
                yield return new WaitForSeconds(0.1f);
            }

            mapFinishButton.SetVisible(true);
            if(isLastTier)
            {
                yield return StartCoroutine(mapFinishButton.PlayPopInAnimation());
            }
            else
            {
                yield return StartCoroutine(mapFinishButton.PlayJumpOutAnimation());
            }

            mapFinishButton.Locked = false;

            yield return null;
            App.Root.Instance.UiManager.HideNetActionLoading();
        }

        public bool WasRegionIntroducted(int league, int region)
        {
            // Dont present introduction animation if any mission of the region is already finished
            List<Db.Mission> allRegionMissions = WorldMapUtils.GetMissionDefinitionFor (
                league,
                region,
                new List<Db.MissionTypes>{ Db.MissionTypes.MapCamp, Db.MissionTypes.MapMain, Db.MissionTypes.MapPvp });
            
            // Any finished MapCamp, MapMain or MapPvp mission in the region counts as introduced,
            // whatever the saved list says.
            bool missionFromRegAboveWasFinished = allRegionMissions.Exists(x => Root.Instance.Session.User.IsMissionFinished(x.Id));
            if(missionFromRegAboveWasFinished)
            {
                return true; 
            }
            // Check if the region was already introduced
            if(Root.Instance.DataSaver.HasKey("RegionIntroduction"))
            {
                RegionIntroductionSaveData saveData = new RegionIntroductionSaveData();
                Root.Instance.DataSaver.GetSerializable("RegionIntroduction", saveData); 

                // The league argument plays no part in this lookup; only the region index is
                // compared.
                return saveData.RegionsIntroducted.Exists(x => x == region);
            }

            return false;
        }

        public void SaveRegionAsIntroduced(int region)
        {
            RegionIntroductionSaveData saveData = new RegionIntroductionSaveData();
            // Read-modify-write of the saved list; an index already present is not added twice.
            if(Root.Instance.DataSaver.HasKey("RegionIntroduction"))
            {
                Root.Instance.DataSaver.GetSerializable("RegionIntroduction", saveData); 
                if(!saveData.RegionsIntroducted.Contains(region))
                {
                    saveData.RegionsIntroducted.Add(region);
                }
            }
            else
            {
                saveData.RegionsIntroducted.Add(region);
            }
            

            Root.Instance.DataSaver.Save("RegionIntroduction", saveData);
        }

        /// <summary>
        /// Deleting the key forgets every region at once; OnLeagueFinished relies on this.
        /// </summary>
        public void ClearIntroductedRegions()
        {
            Root.Instance.DataSaver.DeleteKey("RegionIntroduction");
        }
    }
}
