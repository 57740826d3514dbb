/*
 * Builds the landing screen's row of chapter portals. Load makes five fixed definitions, creates a
 * prefab item for each and locks it by chapter progress. It then parents the items into the view,
 * wires their clicks and initializes the snapping scroll. A click on a locked portal shows a
 * message box. Otherwise the portal is scrolled to the center and then the matching main frame
 * button is clicked in code.
 */
using App.Vis;
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace App.Ui
{
    public class LandingController : MainFrameMiddleController
    {
        [SerializeField]
        private GameObject portalItemPrefab;

        /// <summary>
        /// Load initializes this snapper, while clicks center through the separately assigned
        /// snapper field.
        /// </summary>
        [SerializeField]
        private ScrollRectSnap snap;

        private LandingView view;
        private List<PortalItem> portalItems;

        [SerializeField]
        private ScrollRectSnap snapper;

        protected override void Awake()
        {
            // The as-cast leaves view null if View is not a LandingView.
            this.view = View as LandingView;
        }   

        public override void Load()
        {
            List<PortalItemDefinition> portalDefs = CreatePortalDefinitons(); 
            portalItems = CreatePortalItems(portalDefs);
            AddPortalItemsToView(portalItems);
            ConnectPortalItemsToHandler(portalItems);

            // ScrollRectSnap.Init reads its container's children at call time, so it runs after
            // the items have been added.
            snap.Init();
        }

        private List<PortalItemDefinition> CreatePortalDefinitons()
        {
            // The Id is used for the lock check, the portal image and the Arena click choice.
            return new List<PortalItemDefinition>
            {
                new PortalItemDefinition
                {
                    Name = "Arena",
                    Id = "Arena"
                },
                new PortalItemDefinition
                {
                    Name = "Horde",
                    Id = "Horde"
                },
                new PortalItemDefinition
                {
                    Name = "Dwarves",
                    Id = "Dwarves"
                },
                new PortalItemDefinition
                {
                    Name = "Elves",
                    Id = "Elves"
                },
                new PortalItemDefinition
                {
                    Name = "Robots",
                    Id = "Robots"
                },
            };
        }

        private List<PortalItem> CreatePortalItems(List<PortalItemDefinition> defs)
        {
            List<PortalItem> items = new List<PortalItem>(defs.Count);

            for (int i = 0; i < defs.Count; i++)
            {
                PortalItem item = CreatePortalItem(defs[i]);
                items.Add(item);
            }
            return items;
        }

        private PortalItem CreatePortalItem(PortalItemDefinition def)
        {
            GameObject go = UnityEngine.Object.Instantiate(portalItemPrefab);           
            PortalItem item = go.GetComponent<PortalItem>();
            item.Init(def);
            // Arena has no league number (-1), so it is unlocked whenever MapLeague is at least
            // -1.
            item.SetLocked(!LandingUtils.IsChapterUnlocked(def.Id));
            return item;
        }

        private void AddPortalItemsToView(List<PortalItem> items)
        {
            items.ForEach(view.AddPortalItem);
        }

        private void ConnectPortalItemsToHandler(List<PortalItem> items)
        {
            items.ForEach(x => x.SetClickAction(OnPortalItemClick));
        }

        private void OnPortalItemClick(PortalItem item)
        {
            if (item.Locked)
            {
                UiMessageBox.OpenMessage("Locked", "Finish previous part for unlock");
            }
            else
            {
                // The button click waits until centering finishes. Arena goes to "CRArena" and
                // every other chapter goes to "Battle".
                snapper.CenterToItem(item.transform, () => 
                        {
                            if (item.Definition.Id.Equals("Arena"))
                            {
                                Root.Instance.UiManager.GetController<MainFrameController>().SimulateClickOnButton("CRArena");
                            }
                            else
                            {
                                Root.Instance.UiManager.GetController<MainFrameController>().SimulateClickOnButton("Battle");
                            }
                        });
            }
        }
    }
}
