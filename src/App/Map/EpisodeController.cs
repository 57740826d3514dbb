/*
 * Represents one map episode. Its world rectangle comes from a BoxCollider2D's size and offset,
 * which Init copies before disabling the collider. Init also fits a MissionController into each
 * Slot child, reusing the slot's own controller or instantiating the given prefab. IsVisible tests
 * that rectangle against a camera rectangle, and Release stops the episode's SpriteStreamer loads
 * and clears its renderers. Until Init runs, Size and Offset are zero, so Rect is a zero-sized
 * rectangle at the transform position.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using Lib.Vis;
using System.Linq;

namespace App.Map
{
    public class EpisodeController : MonoBehaviourGod
    {
        public bool VisibleByCamera = false;

        /// <summary>
        /// The GameObject's name. DynamicContentLoader compares it against fixed episode names.
        /// </summary>
        public string Name { get { return transform.name; } }

        public Vector2 Size { get; set; }
        public Vector2 Offset { get; set; }

        //! Center in world coordinates
        public Vector2 Center
        {
            // Adds the collider offset to the position and ignores rotation and scale. For
            // example, position (100, 5) with offset (2, -1) gives (102, 4).
            get { return new Vector2(this.transform.position.x + Offset.x, this.transform.position.y + Offset.y); }
        }

        public Rectangle2 Rect
        {
            get { return new Rectangle2(Center, Size); }
        }

        [System.NonSerialized]
        public List<MissionController> MissionCtrls;
        private List<Arena> arenas = null;
        public List<Arena> Arenas { get {return arenas; } }

        private BoxCollider2D epCollider;
        private EpisodeView view;

        private SpriteStreamer spriteStreamer = null;
        public SpriteStreamer SpriteStreamer
        {
            get 
            {
                // Looked up on first access and cached, but looked up again while the result is
                // still null.
                if (spriteStreamer == null)
                    spriteStreamer = GetComponent<SpriteStreamer>();
                return spriteStreamer;
            }
        }

        #region Init, Awake, Destroy

        protected override void Awake()
        {
            base.Awake();

            view = GetComponent<EpisodeView>();

            // Collected once in Awake. Only active children are found, because includeInactive is
            // not passed.
            arenas = gameObject.GetComponentsInChildren<Arena>().ToList();
        }

        #endregion

        #region Public Methods

        public bool IsVisible(Rectangle2 rect)
        {
            return rect.IsOverlap(this.Rect);
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame in Unity, so childCount and GetChild stay
        /// stable while the loop runs.
        /// </summary>
        public void ClearSlots(Slot[] slots)
        {
            for (int i=0; i<slots.Length; i++)
            {
                var slot = slots[i];
                for (int c=0; c<slot.transform.childCount; c++)
                    Destroy(slot.transform.GetChild(c).gameObject);
            }
        }

        public void Release(ISpriteStreamerCache cache)
        {
            this.SpriteStreamer.StopAllAsyncLoadings();
            this.SpriteStreamer.NullSpriteRenderers(cache);
        }

        public override void Init(object missionPrefabObj)
        {
			epCollider = GetComponent<BoxCollider2D>();

            var slots = GetComponentsInChildren<Slot>();
            MissionCtrls = new List<MissionController>(slots.Length);
            // This is null if the argument is not a GameObject.
            var mPrefab = missionPrefabObj as GameObject;

            for (int i=0; i<slots.Length; i++)
            {
                // A controller already held by the slot is reused. Either way it is reparented to
                // the slot, zeroed locally, and given the slot's id and number.
                MissionController missionController = slots[i].MissionContoller;
                if (missionController == null)
                {
                    var go = Root.Instance.Res.Instantiate(mPrefab, true);
                    missionController = go.GetComponent<MissionController>();
                    slots[i].MissionContoller = missionController;
                }

                missionController.transform.SetParent(slots[i].transform);
                missionController.transform.localPosition = Vector3.zero;
                missionController.Id = slots[i].MissionId;
                missionController.SetNumber(slots[i].Number);
                MissionCtrls.Add(missionController);
            }

            // Read before the collider is disabled. These values are what Center and Rect are
            // built from.
            Size = epCollider.size;
            Offset = epCollider.offset;

			// Disable the collider
			epCollider.enabled = false;
        }

        void OnDestroy()
        {
            StopAllCoroutines();
        }
        #endregion
    }
}
