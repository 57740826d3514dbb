/*
 * Shows the message text and confirm-button label for the inbox dialog. Any string starting with
 * "STR_" is treated as a text key and resolved through the context's TextManager; other strings
 * are shown as given. The controller reaches the public buttons and banner image directly.
 */
using System;
using Lib.Ui;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

namespace App.Ui
{
  public class InboxMsgView : Window
  {
    public Lib.Ui.Comp.CButton BtnOK;
    public Lib.Ui.Comp.CButton BtnBack;
    public Image ImgBanner;

    [SerializeField] private TextMeshProUGUI lblMessage;
    [SerializeField] private TextMeshProUGUI lblButton;

    [SerializeField] private GameObject imgTick;

    public void Initialize(string message, string buttonLabel, UiContext context)
    {
      bool isValidMessage = !string.IsNullOrEmpty(message);
      // The label's parent is toggled, so a null or empty message hides the whole text container.
      lblMessage.transform.parent.gameObject.SetActive(isValidMessage);
      if (isValidMessage)
      {
        if (message.StartsWith("STR_"))
        {
          lblMessage.text = context.TextManager.GetText(message);
        }
        else
        {
          lblMessage.text = message;
        }
      }

      // The button label is resolved the same way as the message; null or empty passes straight
      // through to SetButton.
      if (!string.IsNullOrEmpty(buttonLabel) && buttonLabel.StartsWith("STR_"))
      {
        buttonLabel = context.TextManager.GetText(buttonLabel);
      }
      SetButton(buttonLabel);
    }    

    private void SetButton(string label)
    {
      if (!String.IsNullOrEmpty(label))
      {
        // A label replaces the tick icon: for example "OK" shows the text with no tick, while ""
        // or null shows only the tick.
        imgTick.SetActive(false);
        lblButton.text = label;
      }
      else
      {
        imgTick.SetActive(true);
        lblButton.text = string.Empty;
      }
    }
  }
}
