/*
 * Holds the chat widgets and treats the children of Content as the message list, so indices and
 * MessageCount follow the child order.
 */
using Lib.Ui.Comp;
using Lib.Vis;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ChatView : MonoBehaviour
    {
        public CButton ChatBtn;
        public InputField ChatInputField;
        public RectTransform Content;

        public int MessageCount => Content.childCount;

        public void AddMessage(Message message) {
            // SetParent keeps the world transform by default, so the scale is reset to one
            // afterwards.
            message.transform.SetParent(Content);
            message.transform.localScale = Vector3.one;
        }

        public void RemoveMesssageAt(int index) {
            Destroy(Content.GetChild(index).gameObject);
        }

        public Message GetMessageAt(int index) {
            return Content.GetChild(index).gameObject.GetComponent<Message>();
        }

        public void RemoveAllMessages() {
            // Destroy is deferred to the end of the frame, so the child count stays stable while
            // this loop runs.
            for(int i=0; i<MessageCount; i++) {
                Destroy(GetMessageAt(i).gameObject);
            }
            Content.Clear();
        }
    }
}
