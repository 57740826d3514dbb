/*
 * Builds a transparent full-area click catcher behind a child named Panel. A tap outside the panel
 * then closes the window by this object's name, or runs OnClick when that is set. Without a Panel
 * child only a warning is logged, and SetEnabled does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Lib.Ui
{
    public class FullScreenWindowCloser : MonoBehaviour
    {
        /// <summary>
        /// When set, a tap outside the panel runs this instead of closing the window.
        /// </summary>
        public System.Action OnClick;

        private GameObject bg;

        private void Awake()
        {
            Transform panel = transform.FindChild("Panel");

            if (panel != null)
            {
                bg = new GameObject("BgButton");
                bg.AddComponent<RectTransform>();
                bg.transform.SetParent(transform);
                // Taking the panel's sibling index puts the catcher just before the panel, so it
                // draws behind it and the panel still gets its own clicks.
                bg.transform.SetSiblingIndex(panel.GetSiblingIndex());
                (bg.transform as RectTransform).sizeDelta = new Vector2(2000, 2000);
                (bg.transform as RectTransform).localScale = Vector3.one;
                
                var bgImg = bg.AddComponent<Image>();
                // Alpha 0 hides the image, but the Image still gives the EventTrigger a raycast
                // target.
                bgImg.color = new Color(0, 0, 0, 0);


                EventTrigger trigger = bg.AddComponent<EventTrigger>();

                var entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerClick;
                entry.callback.AddListener((data) => {
                    // OnClick is read at tap time, so it can be set after Awake.
                    if (OnClick != null)
                        OnClick();
                    else
                        App.Root.Instance.UiManager.WindowManager.CloseWindow(name, false);
                });

                trigger.triggers.Add(entry);
            }
            else
            {
                Dbg.Log.Warning("FullScreenWindowCloser.Awake() no Panel transform found in " + name + ", fullscreen tap wil not work");
            }
        }

        /// <summary>
        /// Turns the outside-tap area on or off; does nothing when there was no panel.
        /// </summary>
        public void SetEnabled(bool state)
        {
            if (bg != null)
                bg.SetActive(state);
        }
    }
}
