using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace App.Ui
{
    /// <summary>
    /// One leaderboard row holding rank, name, trophies and portrait, plus position and row
    /// visuals.
    /// </summary>
    public class ArenaLeaderboardItem : MonoBehaviour
    {
        public Text PosTxt;
        public Text NameTxt;
        public Text TrophiesTxt;
        public Image PortraitImage;
        public Image PortraitFrame;
        [Space(5)]
        public Image PositionImage;
        public Image RowImage;
        public Color SelectedRowColor;

        [Space(5)]
        public List<Sprite> PositonsSprites;
        public List<Color> RowsColors;
        public bool Selected;
        /// <summary>
        /// pos is 0-based. A position sprite is used when the list has one for that position;
        /// otherwise the image is hidden. Unselected rows alternate colors: pos 0 uses
        /// RowsColors[1] and pos 1 uses RowsColors[0].
        /// </summary>
        public void SetPositionVisual(int pos, bool select)
        {
            Selected = select;
            int index = pos;
            if (pos < PositonsSprites.Count)
            {
                PositionImage.sprite = PositonsSprites[index];
            }
            else
            {
                PositionImage.enabled = false;
            }
            RowImage.color = select ? SelectedRowColor : RowsColors[(index + 1) % 2];
        }
    }
}
