/*
 * Fills a message window with a title and body text. The title label is hidden when there is no
 * title, and the body font style is switched for the small font type.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace App.Ui
{
    public class MessageView : Window
    {
        // The confirmation button.
        public CButton BtnOK;
        [SerializeField]
        private Text lblTitle;
        [SerializeField]
        private Text lblMessage;

        public void Initialize(string title, string message, MessageController.FontType fontType)
        {
            this.lblTitle.text = title;
            // A null or empty title hides the label, but its text is still assigned first.
            this.lblTitle.gameObject.SetActive(!string.IsNullOrEmpty(title));
            this.lblMessage.text = message;
            if(fontType==MessageController.FontType.SMALL)
            {
                // Only SMALL swaps the body's font style, which is loaded from a prefab path;
                // other types keep whatever style the label already has.
                this.lblMessage.GetComponent<TextExt>().FontStyle = Root.Instance.Res.LoadPrefab("Prefabs/Ui/Fnt/FontStyles/Boogaloo36Black").GetComponent<Lib.Ui.Fnt.FontStyle>();
            }
        }
    }
}
