/*
 * Drives the look of one card in the card UI, with toggles for glow, shine, new ribbon, energy and
 * the level counter. Rarity styling comes from a serialized list of RarityVisualDef looked up by
 * name, and there is a locked state. MoveToFrontLayer and MoveToOriginalLayer work as a pair. The
 * first adds an override-sorting Canvas and raycaster above the last window and disables the
 * parent raycaster. The second removes both, re-enables the parent raycaster and re-toggles the
 * object through a deferred Invoke.
 */
using System.Collections.Generic;
using App.Vis;
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class CardView : Lib.Ui.Component
    {
        /// <summary>
        /// Holds one rarity's look, matched by Name; SetRarity reads CardSpr, LevelBarSpr,
        /// RarityFrameSpr and Color, and CardSkillItem reads Color.
        /// </summary>
        [System.Serializable]
        public class RarityVisualDef
        {
            public string Name;
            public Color Color;
            public Color CloseButtonColor;
            public Sprite DetailCardSpr;
            public Sprite ClassCircleSpr;
            public Sprite CardSpr;
            public Sprite TabOnSpr;
            public Sprite TabOffSpr;
            public Sprite LevelBarSpr;
            public Sprite RarityFrameSpr;
        }

        public Text CardCounter;
        public Text EnergyTxt;
        public Image UnitPortraitImg;

        public Image LevelBarImg;
        public Image RarityFrameImg;
        public Image LockedBgImg;

        public CButton UpgradeBtn;
        public CButton CardButton;

        // Visuals
        public GameObject CardShineGo;
        public GameObject CardGlowGo;
        public GameObject CardNewTitleGo;
        public GameObject EnergyGo;
        public GameObject LockedGo;

        public Material GrayScaleMat;
        public Image UpgradeBtnImage;

        [SerializeField] List<RarityVisualDef> RarityDef;

        public RarityVisualDef GetRarityVisualDef(string rarity)
        {
            // Returns null when no entry has exactly this Name.
            return RarityDef.Find(x => x.Name == rarity);
        }

        Canvas canvas;
        CanvasGraphicRaycaster canvasRaycaster;

        public void SetParent(Transform parent)
        {
            // Centres the card in its new parent with unit scale, zero local position and both
            // anchors at (0.5, 0.5).
            transform.SetParent(parent);
            (transform as RectTransform).localScale = Vector3.one;
            (transform as RectTransform).localPosition = Vector3.zero;
            (transform as RectTransform).anchorMax = Vector2.one * 0.5f;
            (transform as RectTransform).anchorMin = Vector2.one * 0.5f;
        }

        public void ShowNewShineEffect(bool show)
        {
            CardGlowGo.SetActive(show);
            CardShineGo.SetActive(show);
        }

        public void ShowLevel(bool show)
        {
            // Toggles the counter's parent object rather than the Text itself.
            CardCounter.transform.parent.gameObject.SetActive(show);
        }

        public void ShowEnergyEgg(bool show)
        {
            EnergyGo.SetActive(show);
        }

        public void ShowNewRibon(bool show)
        {
            CardNewTitleGo.SetActive(show);
        }

        public void SetTooltip(string text)
        {
            gameObject.AddComponent<Lib.Ui.TooltipController>().SetText(text);
        }

        /// <summary>
        /// Glow is the inverse of shine and the new ribbon: true shows only the glow, while false
        /// shows shine and ribbon.
        /// </summary>
        public void ShowCardEffect(bool show)
        {
            CardGlowGo.SetActive(show);
            CardShineGo.SetActive(!show);
            CardNewTitleGo.SetActive(!show);
        }

        public void MoveToFrontLayer()
        {
            // Components are added only once and are reused if this is called again before
            // MoveToOriginalLayer.
            if (canvas == null)
            {
                canvas = this.gameObject.AddComponent<Canvas>();
            }

            if (canvasRaycaster == null)
            {
                canvasRaycaster = this.gameObject.AddComponent<CanvasGraphicRaycaster>();
            }

            //Canvas
            canvas.overrideSorting = true;
            int uiOrder = Root.Instance.UiManager.WindowManager.GetLastWindowCanvasOrder();
            // Sitting 200 above the last window's order keeps the card over it; a last window at
            // 10 gives 210, which is also the raycaster's priority.
            canvas.sortingOrder = uiOrder + 200;
            canvasRaycaster.SetPriority(canvas.sortingOrder);
            canvas.sortingLayerName = "UI";

            //disable parent raycast during display
            CanvasGraphicRaycaster parentCanvasRaycast = canvas.transform.parent.GetComponentInParent<CanvasGraphicRaycaster>();
            // The search starts at the parent, so this card's own raycaster is skipped and the
            // enclosing one stops taking input while the card is in front.
            if (parentCanvasRaycast != null)
            {
                parentCanvasRaycast.enabled = false;
            }

        }

        public void MoveToOriginalLayer()
        {
            // Remove Raycaster
            if (canvasRaycaster != null)
            {
                GameObject.Destroy(canvasRaycaster);
            }

            //Remove Canvas
            if (canvas != null)
            {
                //parent 
                CanvasGraphicRaycaster parentCanvasRaycast = canvas.transform.parent.GetComponentInParent<CanvasGraphicRaycaster>();
                // Undoes the disable from MoveToFrontLayer, and is looked up before the canvas is
                // destroyed.
                if (parentCanvasRaycast != null)
                {
                    parentCanvasRaycast.enabled = true;
                }

                GameObject.Destroy(canvas);
            }
            // These are cleared at once because Destroy is deferred to the end of the frame, so
            // the next MoveToFrontLayer adds fresh components.
            canvas = null;
            canvasRaycaster = null;

            // The string must match the name of the hack method below.
            Invoke("hack", 0.0f);
        }

        void hack()
        { //this hack fix a wrong visual outline when concatenating two different canvases
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }

        public void SetLocked(bool locked)
        {
            LockedGo.SetActive(locked);

            // this shouldnt be done without setting the locked boolean to false..
            // cache of sprite in case its locked
            var prevRarityFrame = RarityFrameImg.sprite;
            // When locked this applies the Common look, but the frame sprite is saved and put back so the card
            // keeps its own rarity frame.
            if (locked) SetRarity(RarityDef.Find(x => x.Name == "Common"));
            RarityFrameImg.sprite = prevRarityFrame;

            EnergyGo.gameObject.SetActive(!locked);

        }

        public void SetRarity(RarityVisualDef rarityDef)
        {
            CardButton.GetComponent<Image>().sprite = rarityDef.CardSpr;
            LevelBarImg.sprite                   = rarityDef.LevelBarSpr;
            RarityFrameImg.sprite                = rarityDef.RarityFrameSpr;
            // LockedBgImg takes the rarity colour but always at alpha 0.6666667, whatever alpha
            // the colour had.
            LockedBgImg.color = rarityDef.Color;
            Color c = LockedBgImg.color;
            c.a = 0.6666667f;
            LockedBgImg.color = c;
        }
    }
}
