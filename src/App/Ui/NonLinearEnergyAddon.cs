using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    /// <summary>
    /// Changes the EnergyBar to present Non-Linear/Segmented energy
    /// </summary>
    [RequireComponent(typeof(NewEnergyBar))]
    public class NonLinearEnergyAddon : MonoBehaviour
    {
        [SerializeField] private Sprite slowSegmentFill;
        [SerializeField] private Color slowSegmentBgColor;
        [SerializeField] private Sprite normalSegmentFill;
        [SerializeField] private Color normalSegmentBgColor;
        [SerializeField] private Sprite fastSegmentFill;
        [SerializeField] private Color fastSegmentBgColor;
        [SerializeField] private Color glowColor;
        
        private NewEnergyBar energyBar;

        /// <summary>
        /// Runs only for users who pass the "ab_energy_presets" experiment. Otherwise the component
        /// disables itself and leaves the bar unchanged.
        /// </summary>
        public void Awake()
        {
            enabled = Root.instance.Experimentation.Passes("ab_energy_presets");

            if (enabled)
            {
                energyBar = GetComponent<NewEnergyBar>();
                // The bar's shared background is turned off because each segment enables and
                // colours its own background below.
                energyBar.Background.enabled = false;

                // The layout is fixed: segment 0 is slow, segments 1–4 are normal and segments 5–9
                // are fast. The bar must therefore have at least ten segments.
                ColorAsSlowSegment(energyBar.Segments[0]);
                ColorAsNormalSegment(energyBar.Segments[1]);
                ColorAsNormalSegment(energyBar.Segments[2]);
                ColorAsNormalSegment(energyBar.Segments[3]);
                ColorAsNormalSegment(energyBar.Segments[4]);
                ColorAsFastSegment(energyBar.Segments[5]);
                ColorAsFastSegment(energyBar.Segments[6]);
                ColorAsFastSegment(energyBar.Segments[7]);
                ColorAsFastSegment(energyBar.Segments[8]);
                ColorAsFastSegment(energyBar.Segments[9]);

                // Subscribed only in the enabled path, so disabled instances never react to charge
                // progress.
                energyBar.ChargeProgress += OnChargeProgress;
            }
        }

        public void OnChargeProgress(float progress)
        {
            // The colour is reapplied on every progress event. The glow shows only when progress
            // equals exactly 1f, so a value such as 0.999f keeps it hidden.
            energyBar.ChargeGlow.GetComponent<Image>().color = glowColor;
            energyBar.ChargeGlow.gameObject.SetActive(progress.Equals(1f));
        }

        private void ColorAsSlowSegment(NewEnergyBarSegment segment)
        {
            // The full, partial and empty images all use one sprite, so a segment's fill state is
            // told apart only by the bar's own handling of those images. The three ColorAs methods
            // differ only in the sprite and colour they apply.
            segment.Background.enabled = true;
            segment.Background.color = slowSegmentBgColor;
            segment.FullImage.sprite = slowSegmentFill;
            segment.PartialImage.sprite = slowSegmentFill;
            segment.EmptyImage.sprite = slowSegmentFill;
        }

        private void ColorAsNormalSegment(NewEnergyBarSegment segment)
        {
            segment.Background.enabled = true;
            segment.Background.color = normalSegmentBgColor;
            segment.FullImage.sprite = normalSegmentFill;
            segment.PartialImage.sprite = normalSegmentFill;
            segment.EmptyImage.sprite = normalSegmentFill;
        }

        private void ColorAsFastSegment(NewEnergyBarSegment segment)
        {
            segment.Background.enabled = true;
            segment.Background.color = fastSegmentBgColor;
            segment.FullImage.sprite = fastSegmentFill;
            segment.PartialImage.sprite = fastSegmentFill;
            segment.EmptyImage.sprite = fastSegmentFill;
        }
    }
}
