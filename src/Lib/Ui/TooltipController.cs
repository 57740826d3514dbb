/*
 * Shows a tooltip popup while the pointer is held on this element. The popup is either assigned in
 * the inspector and reused by hiding it, or instantiated from the Tooltip prefab and destroyed on
 * release. With DisplayDelaySeconds above zero, Update creates the popup once the press has lasted
 * that long. Update also closes a popup once it has been up for CloseDelaySeconds past the delay.
 * InitTooltip reparents the popup onto the nearest parent canvas and places it beside this element
 * on the chosen side.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Lib.Ui
{
    public class TooltipController : Controller, IPointerDownHandler, IPointerUpHandler
    {
        public enum Placement
        {
            TOP,
            BOTTOM,
            LEFT,
            RIGHT
        }

        public string TextId;
        public float CloseDelaySeconds = 10;

        public TooltipPopUpController TooltipPopUp;
        public Placement TooltipPlacement;
        public Vector2 PositionOffset;
		public float DisplayDelaySeconds; 

        int canvasSortOrder;
        string Text = string.Empty;
        GameObject tooltipRes;
        /// <summary>
        /// The value -1 means no press is in progress, and Update checks for it before the delayed
        /// show.
        /// </summary>
        float pointerDownTime = -1;
        bool isDynamic;
        Canvas parrentCanvas;

        protected override void Start()
        {
            tooltipRes = Resources.Load("Prefabs/Lib/Ui/Components/Tooltip") as GameObject;
            isDynamic = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            pointerDownTime = Time.time;
            if (DisplayDelaySeconds <= 0)
            {
                CreateTooltipPopUp();
            }
            // A popup assigned in the inspector is initialised at once, even when a display delay
            // is set.
            if (TooltipPopUp != null)
            {
                InitTooltip();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            pointerDownTime = -1;
            if (TooltipPopUp != null)
            {
                if (isDynamic)
                {
                    Destroy(TooltipPopUp.gameObject);
                    TooltipPopUp = null;
                }
                else
                {
                    TooltipPopUp.gameObject.SetActive(false);
                }
            }
        }

        public void SetText(string text)
        {
            Text = text;
        }

        void InitTooltip()
        {
            parrentCanvas = GetComponentInParent<Canvas>();
            // The popup's two canvases draw at this order plus one and plus two, above the parent
            // canvas.
            canvasSortOrder = parrentCanvas != null ? parrentCanvas.sortingOrder : 0;

            RectTransform thisRT = gameObject.GetComponent<RectTransform>();
            RectTransform tooltipRT = TooltipPopUp.GetComponent<RectTransform>();
            // Last among siblings and on the canvas's layer, the popup draws over this element's
            // neighbours and is rendered by the same cameras as the canvas.
            tooltipRT.SetParent(parrentCanvas.transform);
            tooltipRT.SetAsLastSibling();
            tooltipRT.localScale = Vector3.one;
            Layers.SetLayer(TooltipPopUp.gameObject, parrentCanvas.gameObject.layer);

            SetPlace(tooltipRT, thisRT);

            TooltipPopUp.Init(new TooltipPopUpController.TooltipParams()
            {
                Text = Text,
                SortOrder = canvasSortOrder
            });
        }

        void SetPlace(RectTransform tooltipRT, RectTransform objRT)
        {
            tooltipRT.position = transform.position;
            if (TooltipPlacement == Placement.TOP)
            {
                tooltipRT.pivot = new Vector2(0.5f, 0);
                // Example for TOP: a height of 40 and PositionOffset.y of 10 raise it by 30 with a
                // bottom-centre pivot, so its lower edge sits 10 units above a centre-pivoted
                // element's top.
                tooltipRT.localPosition = new Vector3(tooltipRT.localPosition.x, tooltipRT.localPosition.y + objRT.rect.height * 0.5f + PositionOffset.y, 0);
            }
            else if (TooltipPlacement == Placement.BOTTOM)
            {
                tooltipRT.pivot = new Vector2(0.5f, 1);
                tooltipRT.localPosition = new Vector3(tooltipRT.localPosition.x, tooltipRT.localPosition.y - objRT.rect.height * 0.5f - PositionOffset.y, 0);
            }
            else if (TooltipPlacement == Placement.LEFT)
            {
                tooltipRT.pivot = new Vector2(1, 0.5f);
                tooltipRT.localPosition = new Vector3(tooltipRT.localPosition.x - objRT.rect.width * 0.5f - PositionOffset.x, tooltipRT.localPosition.y, 0);
            }
            else if (TooltipPlacement == Placement.RIGHT)
            {
                tooltipRT.pivot = new Vector2(0, 0.5f);
                tooltipRT.localPosition = new Vector3(tooltipRT.localPosition.x + objRT.rect.width * 0.5f + PositionOffset.x, tooltipRT.localPosition.y, 0);
            }
        }

        void CreateTooltipPopUp()
        {
            if (TooltipPopUp == null)
            {
                TooltipPopUp = Instantiate(tooltipRes).GetComponent<TooltipPopUpController>();
                isDynamic = true;
            }
        }

        void Update()
        {
            // Example: a delay of 0.5 and a press at time 2 create the popup on the first frame
            // after 2.5.
            if(pointerDownTime != -1 && DisplayDelaySeconds > 0 && TooltipPopUp == null && Time.time > pointerDownTime + DisplayDelaySeconds)
            {
                CreateTooltipPopUp();
                InitTooltip();
            }
            else if (TooltipPopUp != null && Time.time > pointerDownTime + DisplayDelaySeconds + CloseDelaySeconds)
            {
                // With CloseDelaySeconds 10, that same popup closes after time 12.5 even if the
                // press continues.
                OnPointerUp(null);
            }
        }
    }
}
