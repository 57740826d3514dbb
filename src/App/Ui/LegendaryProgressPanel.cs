/*
 * Shows progress toward a legendary requirement as a counter text and a fill bar, or as a collect
 * text once the requirement is met. The fill's width in the layout is taken as 100% in Awake, and
 * SetProgress scales it from that value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui {
    public class LegendaryProgressPanel : MonoBehaviour {
        
        [SerializeField] private Text text;
        [SerializeField] private Text collectText;
        [SerializeField] private RectTransform fillTr;
        [SerializeField] private RectTransform bgTr;
        /// <summary>
        /// Width of the fill at 100%, read once from its size in the layout. Later resizes do not
        /// change it.
        /// </summary>
        float fullFillWidth;

        [SerializeField] private float minFillWidth;

        void Awake() {
            fullFillWidth = fillTr.sizeDelta.x;
        }

        /// <summary>
        /// Clamping makes any count at or above the requirement show the collect text. A
        /// requiredCount of 0 also lands there, so the division below never sees zero. The bar is
        /// activated before SetFillProgress, which may hide the fill again.
        /// </summary>
        public void SetProgress(int actualCount, int requiredCount) {
            actualCount = Math.Min(actualCount, requiredCount);

            if (actualCount >= requiredCount) {
                ShowCounterBar(false);
                ShowCollectText(true);
            } else {
                ShowCounterBar(true);
                ShowCollectText(false);
                SetCounterText(actualCount, requiredCount);
                SetFillProgress(actualCount, requiredCount);
            }
        }

        void SetCounterText(int actualCount, int requiredCount) {
            var finalStr = actualCount + "/" + requiredCount;
            text.enabled = true;
            text.text = finalStr;
        }

        /// <summary>
        /// The fill is hidden at zero. Otherwise width = max(minFillWidth, full × ratio): with a
        /// full width of 200, 3/10 gives 60, and 1/100 gives 2, which rises to minFillWidth if that
        /// is larger.
        /// </summary>
        void SetFillProgress(int actualCount, int requiredCount) {
            
            if (actualCount == 0) {
                fillTr.gameObject.SetActive(false);
            } else {
                var progress = (float)actualCount / (float)requiredCount;
                var fillWidth = Math.Max(minFillWidth, fullFillWidth * progress);
                var fillSizeDelta = fillTr.sizeDelta;
                fillSizeDelta.x = fillWidth;
                fillTr.sizeDelta = fillSizeDelta;
            }
        }

        void ShowCounterBar(bool show) {
            fillTr.gameObject.SetActive(show);
            bgTr.gameObject.SetActive(show);
            text.gameObject.SetActive(show);
        }

        void ShowCollectText(bool show) {
            collectText.gameObject.SetActive(show);
        }

    }
}
