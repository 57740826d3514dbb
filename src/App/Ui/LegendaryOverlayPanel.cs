/*
 * Switches a legendary card's overlay between a "ready to claim" glow and an info element. The
 * glow is created from a prefab and parented to the nearest CardController ancestor, not to this
 * panel. For that reason the panel removes it itself when switched off or destroyed.
 */
using Core;
using Lib.Vis;
using UnityEngine;

namespace App.Ui {
    public class LegendaryOverlayPanel : MonoBehaviourGod {
        
        [SerializeField] GameObject glowPrefab;
        [SerializeField] GameObject info;
        GameObject glowInstance;
        bool toClaim;

        public bool ForClaim {
            get { return toClaim; }
        }

        /// <summary>
        /// Claimable state adds the glow and hides info; otherwise the glow is destroyed and info
        /// shown. The colors are used only when a glow is created.
        /// </summary>
        public void Set(bool toClaim, Color colorBg, Color colorFg) {
            this.toClaim = toClaim;
            if (toClaim) {
                AddGlow(colorBg, colorFg);
                info.SetActive(false);
            } else {
                Destroy(glowInstance);
                glowInstance = null;
                info.SetActive(true);
            }
        }

        void RemoveGlow() {
            if (glowInstance != null) {
                Destroy(glowInstance);
                glowInstance = null;
            }
        }

        /// <summary>
        /// Does nothing if a glow already exists, so repeated Set(true) calls neither stack glows
        /// nor recolor them. Child 0 takes the background color and child 1 the foreground color.
        /// </summary>
        void AddGlow(Color glowColorBg, Color glowColorFg) {
            if (glowInstance == null) {
                glowInstance = Instantiate<GameObject>(glowPrefab);
                var card = this.FindParent<CardController>();
                glowInstance.transform.SetParent(card.transform);
                glowInstance.transform.SetAsFirstSibling();
                glowInstance.transform.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
                glowInstance.transform.transform.localPosition = Vector3.one;
                glowInstance.transform.GetChild(0).gameObject.SetColor(glowColorBg, true, true);
                glowInstance.transform.GetChild(1).gameObject.SetColor(glowColorFg, true, true);
            }
        }
        
        /// <summary>
        /// Needed because the glow lives under the card and would otherwise outlive this panel.
        /// </summary>
        void OnDestroy() {
            RemoveGlow();
        }
    }
}
