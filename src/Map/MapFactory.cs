/*
 * Builds map objects from prefabs: mission pogs, the finish button and region controllers. A
 * region prefab loads asynchronously from a path under the leagues folder. If that load yields
 * null, the serialized fallback region is loaded instead. The result is instantiated at the
 * origin, adjusted by the visual experiment modifier and handed to onFinished. CreateRegion runs
 * its work as a coroutine on this MonoBehaviour, so the component must be active.
 */
using System; 
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Lib;
using Db = App.Db;

namespace Map
{
    public class MapFactory : MonoBehaviour, IMapFactory
    {
        [SerializeField]
        private GameObject missionPogPrefab;

		[SerializeField]
        private GameObject finishButton;

        [SerializeField]
        private string fallbackRegionName;

        /// <summary>
        /// Joins the leagues folder prefix with the region name through Extensions.Combine.
        /// </summary>
        private static string GetMapReagionFullPath(string regionName)
        {
            return Extensions.Combine(new string[] { "Prefabs/Map/Leagues/", regionName });
        }

		public MapFinishButton CreateMapFinishButton ()
		{
            return App.Root.Instance.Res.Instantiate (finishButton).GetComponent<MapFinishButton>();
		}

        public BaseMission CreateMission(bool main, string id, int slotIndex, int slotsCount)
        {
            // Instaniate the game object
            BaseMission mapEntity = App.Root.Instance.Res.Instantiate(missionPogPrefab).GetComponent<BaseMission>();

			// The main flag picks the Main or Side mission type.
			BaseMission.MissionType type = main ? BaseMission.MissionType.Main : BaseMission.MissionType.Side; 

            mapEntity.Id = id;
			mapEntity.Init (type);

			return mapEntity;
        }
		
        public void CreateRegion(string prefabPath, Action<MapRegionController> onFinished)
        {
            StartCoroutine(CreateRegionInternalCoroutine(prefabPath, onFinished));
        }

        private IEnumerator CreateRegionInternalCoroutine(string prefabPath, Action<MapRegionController> onFinished)
        {
            string regionFullPath = GetMapReagionFullPath(prefabPath);

            GameObject regionPrefab = null;
            // LoadPrefab reports its result through the callback, so the prefab is captured into a
            // local before the null check.
            yield return StartCoroutine(App.Root.Instance.Res.LoadPrefab(regionFullPath, prefab => { regionPrefab = prefab; }));

            if (regionPrefab == null)
            {
                string fallbackregionPath = GetMapReagionFullPath(fallbackRegionName);
                yield return StartCoroutine(App.Root.Instance.Res.LoadPrefab(fallbackregionPath, prefab => { regionPrefab = prefab; }));
            }

            MapRegionController regionInstance = InstantiateRegion(regionPrefab);
			onFinished(regionInstance);
        }

        private MapRegionController InstantiateRegion(GameObject prefab)
        {
            GameObject go = App.Root.Instance.Res.Instantiate(prefab);
            // Every region is placed at the world origin, whatever position its prefab had.
            go.transform.position = Vector3.zero;
            MapRegionController mapRegion = go.GetComponent<MapRegionController>();

            App.VisualExperimentModifier.ModifyMapRegion(mapRegion);

            return mapRegion;
        }

    }
}
