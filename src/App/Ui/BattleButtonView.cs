/*
 * Renders a battle button: its cost label and icon, level text, rarity frame sprites, a cooldown
 * overlay, and an unavailable look made of grayscale images and half-transparent frame images. It
 * also plays a highlight animation and a pop sound when the button becomes available. Awake
 * measures the overlay's full height and gives each grayscale image its own material copy.
 * SetAvailable and SetCost are called every frame by the controller, but they only act on a
 * change, so animations, sound and text writes happen once per transition.
 */
using System;
using System.Collections.Generic;
using App.Battle;
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class BattleButtonView : Lib.Ui.Component
    {
        [SerializeField] private Animator flashAnimator;
        [SerializeField] private GameObject pnlCost;

        [SerializeField] private Text lblCostText;
        [SerializeField] private Text lblLevelText;
        [SerializeField] private Image imgCostIcon;
        [SerializeField]
        public Image imgUnitIcon;

        [SerializeField] private Image frameImg;
        [SerializeField] private Image bottomBarImg;
        [SerializeField] private Image rarityFrameImg;
        [SerializeField] private Image CooldownOverlay;

        [Serializable]
        public class RarityVisualDef
        {
            public string Name;

            public Sprite FrameImg;
            public Sprite BottomBarImg;
            public Sprite RarityFrameImg;
        }
        [SerializeField]
        private List<RarityVisualDef> rarityDefs;

        [SerializeField]
        private List<Image> imagesForGrayScale;
        
        public CButton Button;

        [SerializeField] private bool dontUsePopShift;
        [SerializeField] private AudioClip popUpSfx;

        private Lib.ISimpleAnimation<float> glowAnimation;

        [SerializeField]
        private List<Image> imagesToTransparence;

        private string strEnergyMaxOut;
        /// <summary>
        /// Starts at -1, so the first SetCost with any real cost writes the label.
        /// </summary>
        private int lastCost = -1;
        int frameCounter;
        float cooldownOverlayFullHeight;
        bool init;

        protected override void Awake()
        {
            base.Awake();

            if(CooldownOverlay != null)
            {
                // The full height is captured once here, and SetChargeState scales against it.
                cooldownOverlayFullHeight = CooldownOverlay.GetComponent<RectTransform>().sizeDelta.y;
            }

            // BumpUp compares against this frame to stay silent for a switch that happens right
            // after spawn. For example, Awake at frame 100 and available at frame 101 plays no
            // sound; at frame 102 it does.
            frameCounter = Time.frameCount;

            foreach (var image in imagesForGrayScale)
            {
                // Each image gets its own copy of the material, so setting the grayscale float on
                // one button leaves the other buttons that share the material unchanged.
                image.material = Instantiate(image.material);
            }

            // Unregistered in OnDestroy.
            Root.Instance.UiManager.EventDispatcher.Register(Lib.Ui.Evt.Types.EffectStarted, EffectStarted);
        }

        void EffectStarted(string effect)
        {
        }

        public void Init(UiContext context)
        {
            InitAsNotAvailable();
            // This text replaces the number whenever the cost is 0 or less.
            strEnergyMaxOut = context.TextManager.GetText("STR_ENERGY_MAX");
        }

        public void SetLevel(string level)
        {
            if(lblLevelText != null){
                lblLevelText.text = level;
            }
        }

        public void SetRarity(string rarity)
        {
            // The rarity must equal some def's Name, because Find returns null otherwise and
            // reading a sprite from null throws.
            frameImg.sprite = rarityDefs.Find(x => x.Name == rarity).FrameImg;
            bottomBarImg.sprite = rarityDefs.Find(x => x.Name == rarity).BottomBarImg;
            rarityFrameImg.sprite = rarityDefs.Find(x => x.Name == rarity).RarityFrameImg;
        }

        public void SetFreeCost(UiContext context)
        {
            lblCostText.text = context.TextManager.GetText("STR_FREE");
        }

        public void SetCost(int cost)
        {
            // A view whose GameObject is named "FriendSlot" keeps its cost label and icon
            // untouched.
            if(name.Equals("FriendSlot"))
            {
                return;
            }

            // The cache avoids rewriting text each frame. For example, cost 3 shows "3" with the
            // icon on, and cost 0 shows the max-energy text with the icon off.
            if(lblCostText != null && lastCost != cost)
            {
                lblCostText.text = cost > 0 ? cost.ToString() : strEnergyMaxOut;
                lastCost = cost;
            }

            if (imgCostIcon != null)
            {
                imgCostIcon.enabled = cost > 0;
            }
        }

        private void BumpUp()
        {
            if (dontUsePopShift)
                return;

            // The sound needs more than one frame since Awake, a clip, and an active button
            // object.
            if (Time.frameCount - frameCounter > 1 && popUpSfx != null && Button.gameObject.activeSelf)
            {
                Root.Instance.Sound.PlaySfx(popUpSfx);
            }

            var animation = Button.gameObject.GetComponent<Animation>();
            if (animation != null)
            {
                // The on clip loops until BumpDown stops it and plays the off clip.
                animation.wrapMode = WrapMode.Loop;
                animation.clip = animation.GetClip("HighlightEnergyButtonOn");
                animation.Play();
            }

            if(flashAnimator != null)
            {
                flashAnimator.SetTrigger("flash");
            }
        }

        private void BumpDown()
        {
            if (dontUsePopShift)
                return;

            var animation = Button.gameObject.GetComponent<Animation>();
            if (animation != null)
            {
                animation.Stop();
                animation.clip = animation.GetClip("HighlightEnergyButtonOff");
                animation.Play();
            }
        }

        private void OnDestroy()
        {
            if (Root.IsQuitting) return;

            Root.Instance.UiManager.EventDispatcher.Unregister(Lib.Ui.Evt.Types.EffectStarted, EffectStarted);
        }

        private void InitAsNotAvailable()
        {
            // This leaves the init flag false, so the first SetAvailable applies the full visual
            // state even when it passes false.
            BumpDown();
            Button.Enabled = false;
        }

        public void PlayPressAnimation()
        {
            Button.GetComponent<Animator>().SetTrigger("Pressed");
        }

        public void SetAvailable(bool available)
        {
            // The first call always applies; later calls apply only when availability differs from
            // Button.Enabled.
            if(!init || Button.Enabled != available)
            {
                init = true;
                Button.Enabled = available;

                if(available)
                {
                    BumpUp();
                    Button.GetComponent<Animator>().SetTrigger("Bump");
                    SetToGrayscale(false);
                    SetFrameTransparent(false);
                }
                else
                {
                    BumpDown();
                    SetToGrayscale(true);
                    SetFrameTransparent(true);
                }
            }
        }

        public void SetInteractable(bool interactable)
        {
            // Only the grayscale changes here; Button.Enabled and frame transparency stay as they
            // are.
            SetToGrayscale(!interactable);
        }

        public void SetChargeState(float charge)
        {
            if(CooldownOverlay != null)
            {
                var space = CooldownOverlay.GetComponent<RectTransform>().sizeDelta;
                // With a full height of 100, charge 0.25 gives 75, 0 gives 100 and 1 gives 0. A
                // charge below 0 would exceed the full height and is clamped to it below.
                space.y = cooldownOverlayFullHeight * (1f - charge);
                if(space.y > cooldownOverlayFullHeight)
                {
                    space.y = cooldownOverlayFullHeight;
                }
                CooldownOverlay.GetComponent<RectTransform>().sizeDelta = space;
            }
        }

        public void SetFrameTransparent(bool transparent)
        {
            foreach (var item in imagesToTransparence)
            {
                var col = item.color;
                // Only alpha changes: 0.5 when transparent, 1 otherwise, with the colour channels
                // kept.
                col.a = transparent ? 0.5f : 1f;
                item.color = col;
            }
        }

        public void SetUnitIcon(Sprite image, bool setNativeSize)
        {
            imgUnitIcon.sprite = image;
            if (setNativeSize)
                imgUnitIcon.SetNativeSize();
        }

        public void ShowCost(bool state)
        {
            if (pnlCost != null)
            {
                pnlCost.SetActive(state);
            }
        }

        public void SetBg(Sprite bg)
        {
            Button.GetComponent<Image>().sprite = bg;
        }

        void SetToGrayscale(bool set)
        {
            foreach (var img in imagesForGrayScale)
            {
                // 1 turns the grayscale effect on and 0 turns it off, on each image's own material
                // copy.
                img.material.SetFloat("_EffectAmount", set ? 1f : 0f);
            }
        }
    }
}
