/*
 * Displays a tooltip popup and keeps it inside the scene canvas. It starts hidden. Init passes the
 * text to the view, stacks its background and label canvases just above the given sort order,
 * shows itself and shifts back within bounds. It destroys itself when a scene loads, a window
 * opens or the hero card opens or closes, and it unregisters that listener on destroy.
 */
using System;
using UnityEngine;

namespace Lib.Ui
{
    public class TooltipPopUpController : Controller
    {
        [SerializeField]
        Canvas imgBgCanvas;
        [SerializeField]
        Canvas lblTextCanvas;

        public class TooltipParams
        {
            public string Text;
            public int SortOrder;
        }

        TooltipPopUpView View;

        protected override void Awake()
        {
            base.Awake();
            View = GetComponent<TooltipPopUpView>();
            Evt.Event.Register(OnEventReceived);

            gameObject.SetActive(false);
        }

        public override void Init(object param)
        {
            base.Init();
            TooltipParams data = param as TooltipParams;
            View.Init(data.Text);
            // The background sits one above the caller's order and the text two above, so the
            // label draws over its background.
            imgBgCanvas.sortingOrder = data.SortOrder + 1;
            lblTextCanvas.sortingOrder = data.SortOrder + 2;

            gameObject.SetActive(true);

            CheckPosition();
        }

        void CheckPosition()
        {
            RectTransform parent = App.Root.Instance.UiManager.Env.SceneCanvas.Canvas.GetComponent<RectTransform>();
            Rect thisRect = (imgBgCanvas.gameObject.transform as RectTransform).rect;
            Vector3 localPos = this.transform.localPosition;
            // Bounds treat the scene canvas rect as centred on the popup's local origin. Example:
            // a canvas width of 1000, a popup width of 300 and x 450 put the right edge at 600,
            // past 500, so x becomes 350.
            if (localPos.x - thisRect.width / 2 < -(parent.rect.width / 2))
            {
                float diffX = Mathf.Abs(localPos.x - thisRect.width / 2 + parent.rect.width / 2);
                localPos.x += diffX;
            }
            else if (localPos.x + thisRect.width / 2 > parent.rect.width / 2)
            {
                float diffX = Mathf.Abs(localPos.x + thisRect.width / 2 - parent.rect.width / 2);
                localPos.x -= diffX;
            }
            if (localPos.y - thisRect.height / 2 < -(parent.rect.height / 2))
            {
                float diffY = Mathf.Abs(localPos.y - thisRect.height / 2 + parent.rect.height / 2);
                localPos.y += diffY;
            }
            else if (localPos.y + thisRect.height / 2 > parent.rect.height / 2)
            {
                float diffY = Mathf.Abs(localPos.y + thisRect.height / 2 - parent.rect.height / 2);
                localPos.y -= diffY;
            }
            this.transform.localPosition = localPos;
        }

        void OnEventReceived(Evt.Event evt)
        {
            if (evt.Type == Evt.Types.SceneLoaded || evt.Type == Evt.Types.WindowOpen || evt.Type == Evt.Types.HeroCardOpenClose)
            {
                Destroy(gameObject);
            }
        }

        void OnDestroy()
        {
            Evt.Event.Unregister(OnEventReceived);
        }
    }
}
