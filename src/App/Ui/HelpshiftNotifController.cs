/*
 * Shows its own game object only while the support controller reports unread support messages, and
 * hides it at zero. Start subscribes to the count-changed event and applies the current count at
 * once, so the object is right before the first event arrives; OnDestroy unsubscribes unless the
 * app is quitting.
 */
namespace App.Ui
{
    using UnityEngine;

    /// <summary>
    /// Helpshift notification controller.
    /// </summary>
    public class HelpshiftNotifController : MonoBehaviour
    {
        #region constants
        #endregion

        #region variables
        #endregion

        #region properties
        #endregion

        #region events
        #endregion

        #region methods
        // PUBLIC METHODS
        private void Start()
        {
            Root.Instance.SupportController.OnSupportMessageCountUpdated += this.OnSupportMessageCountUpdated;
            this.OnSupportMessageCountUpdated(Root.Instance.SupportController.GetUnreadMessageCount());
        }

        private void OnSupportMessageCountUpdated(int count)
        {
            // Deactivating the object does not remove the subscription, so a later positive count
            // still reaches this handler and shows the object again.
            gameObject.SetActive(count > 0);
        }

        private void OnDestroy()
        {
            if (!Root.IsQuitting)
            {
                Root.Instance.SupportController.OnSupportMessageCountUpdated -= this.OnSupportMessageCountUpdated;
            }
        }
        #endregion
    }
}
