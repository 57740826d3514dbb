/*
 * Holds the Image that an arena card controller reaches through its View field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ArenaCardView : MonoBehaviour
    {
        public Image ArenaImg;
    }
}
