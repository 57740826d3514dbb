/*
 * Base view for chest cards; it toggles the card's container panel and exposes the card back so
 * controllers can flip or reparent it.
 */
using UnityEngine;

namespace App.Ui
{
    public class ChestCardView : MonoBehaviour
    {
        [SerializeField]
        private GameObject pnlCointainer;

        public GameObject CardBack;

        public void Show(bool state)
        {
            pnlCointainer.SetActive(state);
        }
    }
}
