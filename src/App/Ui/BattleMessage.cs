/*
 * Shows a text message on a panel driven by an Animator. Open sets the label and fires a scale-up
 * trigger, Close fires a scale-down trigger, and an animation event destroys the object when
 * closing ends.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace App.Ui
{
    public class BattleMessage : MonoBehaviour
    {
        [SerializeField] protected TextMeshProUGUI label;

        private Animator animator;

        private void Awake()
        {
            // The Animator must sit on the same GameObject, because Open and Close use it without
            // a null check.
            animator = GetComponent<Animator>();
        }

        public void Open(string message)
        {
            /* Open and show message */
            animator.SetTrigger("Open_ScaleUp");
            label.text = message;

            OnOpen();
        }

        public void Close()
        {
            /* Trigger Closing Animation */
            animator.SetTrigger("Close_ScaleDown");

            OnClose();
        }

        /* Called by Animation */
        public void OnEvent(string eventName)
        {
            switch (eventName)
            {
                case "CloseFinished":
                    // Only the CloseFinished event removes the object, so a message stays until
                    // its closing animation reports the end.
                    Destroy(this.gameObject);
                    break;

                case "OpenFinished":
                    break;
            }
        }

        protected void SetText(string text)
        {
            label.text = text;
        }

        /// <summary>
        /// These are hooks for subclasses that run right after the open or close trigger is set.
        /// </summary>
        protected virtual void OnOpen()
        {
        }

        protected virtual void OnClose()
        {
        }

    }
}
