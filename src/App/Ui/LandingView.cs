/*
 * Takes portal items into the landing screen's container and resets their scale to one after
 * reparenting.
 */
using TMPro;
using UnityEngine;
using Lib.Ui;

namespace App.Ui
{
    public class LandingView : MainFrameMiddleView
    {
        [SerializeField]
        private Transform portalContainer;

        public void AddPortalItem(PortalItem portalItem)
        {
            portalItem.transform.SetParent(portalContainer);
            portalItem.transform.localScale = Vector3.one;
        }
    }
}
