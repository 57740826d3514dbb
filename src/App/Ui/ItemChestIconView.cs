/*
 * Unit icon view with an extra container panel that Show switches on or off as a whole.
 */
using UnityEngine;

namespace App.Ui
{
    public class ItemChestIconView : UnitIconView
    {
        [SerializeField]
        private GameObject pnlCointainer;

        public void Show(bool state)
        {
            pnlCointainer.SetActive(state);
        }
    }
}
