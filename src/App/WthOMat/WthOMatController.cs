/*
 * Meets IWthOMatController with methods that do nothing. Setting buttons, energy, listeners or
 * init has no effect, and this class never raises OnButtonPressed.
 */
namespace App.WthOMat
{
    using System.Collections.Generic;
    using UnityEngine;

    public class WthOMatController : MonoBehaviour, IWthOMatController
    {
        public event ButtonPressed OnButtonPressed;

        public void SetButtonsStates(List<bool> buttonStates)
        {
           
        }

        public void SetEnergy(int energy)
        {
            
        }

        public void ClearListeners()
        {
           
        }

        public void Init(int playerIndex, string port)
        {
        }
    }

}
