namespace App.Ui
{
    using Lib.Ui.Comp;
    using UnityEngine;
#pragma warning disable 649

    /// <summary>
    /// Switch view.
    /// </summary>
    public class SwitchView : MonoBehaviour
    {
        #region constants
        #endregion

        #region variables
        public CButton BtnSwitch;

        [SerializeField]
        private GameObject imgTick;
        #endregion

        #region properties
        #endregion

        #region events
        #endregion

        #region methods
        // PUBLIC METHODS
        /// <summary>
        /// Switch the specified state.
        /// </summary>
        /// <param name="state">If set to <c>true</c> state.</param>
        public void Switch(bool state)
        {
            this.imgTick.SetActive(state);
        }
        #endregion
    }
}
