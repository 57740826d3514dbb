/*
 * Holds one map region's scene references. On Awake it finds the map camera, gathers slot
 * components from the children of the PvE and PvP roots, and hides their sprites. Init later fits
 * that camera to the border collider. Callers then toggle the camp islands, the finish island and
 * the league-tier decorations on this view.
 */
namespace Map
{
    using System.Collections.Generic;
    using UnityEngine;

    [ExecuteInEditMode]
    [RequireComponent(typeof(MapRegionView))]
    public class MapRegionView : MonoBehaviour
    {
        [SerializeField] private List<GameObject> startLeagueGos;
        [SerializeField] private List<GameObject> finishLeagueGos;
        [SerializeField] private GameObject pathStart;
        [SerializeField] private GameObject pathContinue;

        public BoxCollider2D Border;

        [System.NonSerialized] public MapCam Cam;

        public Transform PveSlotsRoot;

        public Transform PvpSlotsRoot;

        [System.NonSerialized] public List<MapSlot> PvpSlots;

        [System.NonSerialized] public List<MapSlot> PveSlots;

        [SerializeField] public List<GameObject> CampIslands;
        [SerializeField] public GameObject FinishButtonIsland;

        private void Awake()
        {
            this.ConnectComponents();
        }

        /// <summary>
        /// Relies on Cam and Border being set, so it must run after Awake has connected components.
        /// </summary>
        public void Init()
        {
            this.Cam.AllignWith(this.Border.offset, this.Border.size);
        }

        /// <summary>
        /// campIndex indexes CampIslands directly, counting from zero.
        /// </summary>
        public void SetCampIslandVisible(int campIndex, bool visible)
        {
            this.CampIslands[campIndex].SetActive(visible);
        }

        public void SetFinishButtonIslandVisible(bool visible)
        {
            this.FinishButtonIsland.SetActive(visible);
        }

        /// <summary>
        /// Tiers count from 1. Tier 1 shows the start-of-league objects and hides the incoming
        /// path, and the last tier shows the finish objects and hides the onward path. With
        /// totalTiers 1, tier 1 shows both sets and hides both paths.
        /// </summary>
        public void SetLeagueTierVisuals(int currentTier, int totalTiers)
        {
            this.startLeagueGos.ForEach(x => x.SetActive(currentTier == 1));
            this.finishLeagueGos.ForEach((x => x.SetActive(currentTier == totalTiers)));
            this.pathStart.SetActive(currentTier != 1);
            this.pathContinue.SetActive(currentTier != totalTiers);
        }

        private void ConnectComponents()
        {
            this.Cam = FindObjectOfType<MapCam>();

            this.PveSlots = new List<MapSlot>();
            // Slots are listed in the root's child order, so a list index matches the sibling
            // index.
            for (int i = 0, n = this.PveSlotsRoot.childCount; i < n; ++i)
            {
                this.PveSlots.Add(this.PveSlotsRoot.GetChild(i).GetComponent<MapSlot>());
            }

            this.PvpSlots = new List<MapSlot>();
            for (int i = 0, n = this.PvpSlotsRoot.childCount; i < n; ++i)
            {
                this.PvpSlots.Add(this.PvpSlotsRoot.GetChild(i).GetComponent<MapSlot>());
            }

            // ExecuteInEditMode makes Awake run in the editor as well, so slot sprites are
            // switched off there too.
            this.PveSlots.ForEach(x => { x.GetComponent<SpriteRenderer>().enabled = false; });
            this.PvpSlots.ForEach(x => { x.GetComponent<SpriteRenderer>().enabled = false; });
        }
    }
}
