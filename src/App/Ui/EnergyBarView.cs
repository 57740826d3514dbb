/*
 * Writes the current and maximum energy into two labels. Each label is assigned only when its
 * string differs, so the per-frame calls from the controller leave unchanged text alone.
 */
using App.Battle;
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class EnergyBarView : Lib.Ui.Component
    {
        [SerializeField] private Text lblActualEnergy;
        [SerializeField] private Text lblMaxEnergy;

        public void SetText(int value, int maxValue)
        {
            if (lblActualEnergy.text != value.ToString())
                lblActualEnergy.text = value.ToString();

            if (lblMaxEnergy.text != maxValue.ToString())
                lblMaxEnergy.text =  maxValue.ToString();
        }
    }
}
