/*
 * Shows a rechargeable value as a row of segments built from the children of fillRT. Every frame,
 * Update turns Value/MaxValue into a count of full segments plus a fraction for the next one and
 * sets each segment's state. It also prints the full count and triggers a bump animation on the
 * number whenever that count changes. ReachargableValue must be assigned before the first Update.
 */
using System.Collections.Generic;
using App.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class NewEnergyBar : MonoBehaviour
    {
        [SerializeField]
        private RectTransform fillRT;

        [SerializeField]
        private Text energyValue;

        [SerializeField]
        private Image glow;

        public IRechargeableValue ReachargableValue;

        private List<NewEnergyBarSegment> segments;
        /// <summary>
        /// -1 marks that no frame has been drawn yet, so the first frame does not trigger the bump.
        /// </summary>
        private int lastActiveSegments = -1;

        void Awake()
        {
            // Segments are taken in child order, so sibling order in the hierarchy decides which
            // fills first; each child needs a NewEnergyBarSegment.
            segments = new List<NewEnergyBarSegment>(fillRT.transform.childCount);
            for (int i = 0; i < fillRT.transform.childCount; i++)
            {
                segments.Add(fillRT.transform.GetChild(i).gameObject.GetComponent<NewEnergyBarSegment>());
            }
        }

        /// <summary>
        /// Shows the glow behind the bar in the given colour; it stays on.
        /// </summary>
        public void ActivateGlow(Color color)
        {
            glow.color = color;
            glow.gameObject.SetActive(true);
        }

        void Update()
        {
            var percentageFill = (ReachargableValue.Value / ReachargableValue.MaxValue);
            // Example: a ratio of 0.35 with 10 segments gives 3 whole segments and a fraction of
            // 0.5. Segments 0 to 2 are full, segment 3 is half drawn and 4 to 9 are empty. At a
            // full ratio the whole count equals the segment count and no segment is partial.
            var wholeSegments = (float) System.Math.Floor(percentageFill * segments.Count);
            var fractionSegment = percentageFill * segments.Count - wholeSegments;

            if (lastActiveSegments != -1 && wholeSegments != lastActiveSegments)
            {
                energyValue.GetComponent<Animator>().SetTrigger("bump");
            }
            lastActiveSegments = (int)wholeSegments;

            energyValue.text = ((int)wholeSegments).ToString();

            for (int i = 0; i < segments.Count; i++)
            {
                if (i < wholeSegments)
                {
                    segments[i].SetVisible();
                }
                else if (i == wholeSegments)
                {
                    segments[i].SetPartialyVisible(fractionSegment);
                }
                else
                {
                    segments[i].SetInvisible();
                }
            }
        }
    }
}
