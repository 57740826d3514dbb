/*
 * Keyboard input for one player. Each of player indices 0 and 1 maps six keys to button indices 0
 * to 5, and a key press raises OnButtonPressed with that key's position in the list. Button state
 * and energy updates only write a debug message. Init must run before any GUI event arrives,
 * because OnGUI reads keyMapping.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.WthOMat
{
    public class WthOMatKeyboardController : MonoBehaviour, IWthOMatController
    {
        private List<KeyCode> keyMapping;

        public event ButtonPressed OnButtonPressed;

        public void Init(int playerIndex)
        {
            switch (playerIndex)
            {
                case 0:
                    // Player 0 uses the top letter row: Q reports button 0 and Y reports button 5.
                    keyMapping = new List<KeyCode>{KeyCode.Q, KeyCode.W, KeyCode.E, KeyCode.R, KeyCode.T, KeyCode.Y};
                    break;
                case 1:
                    // Player 1 uses the bottom row: Z reports button 0 and N reports button 5.
                    keyMapping = new List<KeyCode>{KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.V, KeyCode.B, KeyCode.N};
                    break;
            }
        }

        public void SetButtonsStates(List<bool> active)
        {
            Debug.Log("Setting button states, PEW PEW!");
        }

        public void SetEnergy(int energy)
        {
            Debug.Log("Setting energy, PEW PEW!");
        }

        /// <summary>
        /// OnGUI can run more than once per frame, so only key down events are reported.
        /// </summary>
        private void OnGUI()
        {
            Event e = Event.current;
            if (e.type == EventType.KeyDown && keyMapping.IndexOf(e.keyCode) != -1 && OnButtonPressed != null)
            {
                // For example, pressing E for player 0 reports button 2.
                OnButtonPressed(keyMapping.IndexOf(e.keyCode));
            }
        }

        /// <summary>
        /// Unsubscribes each handler in the invocation list one by one, leaving the event with no
        /// listeners.
        /// </summary>
        public void ClearListeners()
        {
            if (OnButtonPressed != null)
            {
                foreach (var del in OnButtonPressed.GetInvocationList())
                {
                    OnButtonPressed -= (ButtonPressed)del;
                }
            }
        }
    }
}
