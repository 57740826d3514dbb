/*
 * Shows a unit's description panel only while the pointer is held down on this object. Init sets
 * the text and starts with the panel closed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace App.Ui {
    public class UnitDescription : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {

        [SerializeField] private TextMeshProUGUI description;
        [SerializeField] private GameObject descriptionPanel;

        public void Init(string description) {
            this.description.text = description;
            CloseDescription();
        }
        /// <summary>
        /// The EventSystem sends pointer-up to the object that took pointer-down, so both handlers
        /// together give press-and-hold behavior.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData) {
            CloseDescription();
        }

        public void OnPointerDown(PointerEventData eventData) {
            OpenDescription();
        }

        private void OpenDescription() {
            descriptionPanel.SetActive(true);
        }

        private void CloseDescription() {
            descriptionPanel.SetActive(false);
        }
    }

}
