/*
 * Shows a player's name, portrait and a health bar whose width is scaled from its design width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class SummonerProfile : MonoBehaviour
    {
        public Text playerName;
        public Image portrait;
        public RectTransform fillImgTr;

        private float maxBarWidth;
        
        void Awake()
        {
            // The width at Awake is taken as the full bar; SetHP(0.25) on a 200-unit bar sets it
            // to 50, and values above 1 widen it past that.
            maxBarWidth = fillImgTr.sizeDelta.x;
        }
        
        public void SetHP(float hp)
        {
            Vector2 size = fillImgTr.sizeDelta;
            size.x = hp * maxBarWidth;
            fillImgTr.sizeDelta = size;
        }
    }
}
