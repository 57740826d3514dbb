/*
 * Holds parallel lists of crown and effect objects and addresses them by 1-based crown number.
 * Crown 1 maps to index 0 in both lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.Ui
{
    public class CrownStatusSlots : MonoBehaviour
    {
        [SerializeField] private List<GameObject> crowns;
        [SerializeField] private List<GameObject> effects;
        
        public void Init()
        {
            HideAllCrowns();
        }

        public Transform GetCrownTransform(int crown)
        {
            // Returns the crown's parent, not the crown itself, so the target stays valid while
            // the crown object is inactive.
            return crowns[crown - 1].transform.parent;
        }
        
        public void ReceiveCrown(int crown)
        {
            SetCrownAtIndexActive(crown - 1, true);
        }

        private void SetCrownAtIndexActive(int crownIndex, bool active)
        {
            crowns[crownIndex].SetActive(active);
            // The effects list must have at least as many entries as crowns, because the same
            // index is used in both.
            effects[crownIndex].SetActive(active);
        }
        
        private void HideAllCrowns()
        {
            for (int i = 0; i < crowns.Count; i++)
            {
                SetCrownAtIndexActive(i, false);
            }
        }
    }
}
