namespace App.Ui
{
    using System;
    using UnityEngine;
#pragma warning disable 219

    /// <summary>
    /// Switch controller.
    /// </summary>
    public class SwitchController : MonoBehaviour
    {
        #region constants
        /// <summary>
        /// Types of switch.
        /// </summary>
        public enum SwitchType
        {
            ST_SFX,
            ST_MUSIC,
            ST_PUSH_NOTIF,
			ST_BLUR
        }
        #endregion

        #region variables
        #endregion

        #region properties
        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <value>The view.</value>
        public SwitchView View { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is on.
        /// </summary>
        /// <value><c>true</c> if this instance is on; otherwise, <c>false</c>.</value>
        public bool On { get; private set; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public SwitchType Type { get; private set; }
        #endregion

        #region events
        #endregion

        #region methods
        // PUBLIC METHODS
        /// <summary>
        /// Awake this instance.
        /// </summary>
        private void Awake()
        {
            this.View = GetComponent<SwitchView>();
        }

        /// <summary>
        /// Init the component.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="isOn">If set to <c>true</c> is on.</param>
        public void Init(SwitchType type, bool isOn)
        {
            this.Type = type;
            this.On = isOn;
            this.View.Switch(this.On);
        }

        /// <summary>
        /// Switch this instance.
        /// </summary>
        public void Switch()
        {
            this.On = !this.On;
            this.View.Switch(this.On);
        }
        #endregion
    }
}
