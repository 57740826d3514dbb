/*
 * Shows current and maximum stamina plus two buy buttons. It subscribes to the user's stamina
 * change event on Awake and updates the shown value on each change. The buttons are enabled only
 * while stamina is below its maximum.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Comp;
using App.Ui;
using App.Usr;

namespace App.Ui
{
    public class StaminaCounter : MonoBehaviour
    {
        public Text CurrentStaminaTxt;
        public Text MaxStaminaTxt;
        public CButton BigBuyBtn;
        public CButton PlusBtn;

        private int currentStamina;
        private int maxStamina;

        public void SetStamina(int current, int max)
        {
            currentStamina = current;
            maxStamina = max;
            CurrentStaminaTxt.text = current.ToString();
            MaxStaminaTxt.text = max.ToString();
            RefreshStaminaUpgrade();
            
        }

        /// <summary>
        /// Needs Root.Instance.Session.User to exist when this object wakes.
        /// </summary>
        private void Awake()
        {
            Root.Instance.Session.User.Stamina.OnChanged += OnStaminaChanged;
        }

        void RefreshStaminaUpgrade()
        {
            // For example, 3 of 10 enables both buttons, while 10 of 10 disables them.
            EnablePlusButton(currentStamina < maxStamina);
        }

        private void OnDestroy()
        {
            if (!Root.IsQuitting)
            {
                UnregisterStaminaChange();
            }
        }

        /// <summary>
        /// Public so an owner can stop live updates, as the versus window does when a battle
        /// starts.
        /// </summary>
        public void UnregisterStaminaChange()
        {
            Root.Instance.Session.User.Stamina.OnChanged -= OnStaminaChanged;
        }

        private void OnStaminaChanged(int stamina)
        {
            // Only the current value changes; the maximum keeps what SetStamina last set.
            currentStamina = stamina;
            CurrentStaminaTxt.text = stamina.ToString();
            RefreshStaminaUpgrade();
        }

        public void EnablePlusButton(bool enable)
        {
            BigBuyBtn.interactable = enable;
            PlusBtn.interactable = enable;
            // The grayscale value is 0 when enabled and 1 when disabled.
            PlusBtn.SetGrayscale(enable?0:1, !enable);
        }

        private void Update()
        {
        }

    }
}
