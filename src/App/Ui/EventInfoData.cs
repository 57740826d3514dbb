/*
 * Fills the event detail panel from an event message. HideAll first switches off every optional
 * element, then Init re-enables the title, subtitle, body text and buttons for which the message
 * has content, so a reused panel keeps nothing from the previous event. Button URLs containing
 * "facebook.com" go to the dedicated button; any other URL goes to the action button at the same
 * index. A click tries an in-app deep link, falls back to opening the URL and closes the event
 * info window.
 */
using System.Collections.Generic;
using Lib.Ui;
using Lib.Ui.Comp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Lib;

namespace App.Ui
{
    public class EventInfoData : MonoBehaviour
    {
        [SerializeField] private List<CButton> btnActions;
        [SerializeField] private CButton btnGoToFacebook;
        [SerializeField] private Image imgBanner;
        [SerializeField] private TextMeshProUGUI lblTitle;
        [SerializeField] private TextMeshProUGUI lblSubTitle;
        [SerializeField] private TextMeshProUGUI lblText;
        [SerializeField] private List<TextMeshProUGUI> lblButtonLabels;
        [SerializeField] private ScrollRect scrollPanel;

        public void Init(Usr.Data.Inbox.EventMessage eventMsg, Sprite eventSprite, UiContext context)
		{
            imgBanner.sprite = eventSprite;

            HideAll();

			if (!string.IsNullOrEmpty(eventMsg.LocalizedTitle) && lblTitle != null)
			{
				lblTitle.gameObject.SetActive(true);
                lblTitle.text = context.TextManager.GetText(eventMsg.LocalizedTitle);
			}

			if (!string.IsNullOrEmpty(eventMsg.LocalizedSubtitle) && lblSubTitle != null)
			{
				lblSubTitle.gameObject.SetActive(true);
                lblSubTitle.text = context.TextManager.GetText(eventMsg.LocalizedSubtitle);
			}

            if (!string.IsNullOrEmpty(eventMsg.LocalizedText) && lblText != null)
			{
				lblText.gameObject.SetActive(true);
                lblText.text = context.TextManager.GetText(eventMsg.LocalizedText);
                // Vertical scrolling is turned on only when body text is shown; HideAll turns it
                // off.
                scrollPanel.vertical = true;
			}

			// ButtonLabels is read in parallel with ButtonUrls at the same index. The index comes
			// from the URL list, so a Facebook URL at index 0 leaves btnActions[0] hidden and the
			// next URL uses btnActions[1]; URLs at or past btnActions.Count are skipped.
			for(int i = 0; i < eventMsg.ButtonUrls.Count; ++i)
                if(eventMsg.ButtonUrls[i].Contains( "facebook.com"))
				{
					if (btnGoToFacebook != null)
					{
						// Copying into a local gives each click lambda its own URL; the loop
						// variable i is shared across iterations.
						var url = eventMsg.ButtonUrls[i];

						btnGoToFacebook.gameObject.SetActive(true);
						// Listeners are cleared first because the panel is reused across
						// selections and would otherwise gather one listener per Init.
						btnGoToFacebook.onClick.RemoveAllListeners();
						btnGoToFacebook.onClick.AddListener(() => { OnClick(url); });
                        btnGoToFacebook.GetComponentInChildren<TextMeshProUGUI>().text = context.TextManager.GetText(eventMsg.ButtonLabels[i]);
					}
				}
				else if (i < btnActions.Count)
				{
					var url = eventMsg.ButtonUrls[i];

                    btnActions[i].gameObject.SetActive(true);
                    btnActions[i].onClick.RemoveAllListeners();
                    btnActions[i].onClick.AddListener(() => { OnClick(url); });
                    string str = context.TextManager.GetText(eventMsg.ButtonLabels[i]);
                    // When the text lookup returns null or empty, the raw label from the message
                    // is shown instead.
                    this.lblButtonLabels[i].text = (!string.IsNullOrEmpty(str)) ? str : eventMsg.ButtonLabels[i];
				}
		}

        void OnClick(string url)
		{
            // LinkTo returning false means no in-app route took the URL, so it is handed to the
            // system.
            if (!Root.Instance.DeepLinker.LinkTo(url))
			{
                Application.OpenURL(url);
			}

            Root.Instance.UiManager.WindowManager.CloseWindow(RCUiConfig.Window.EventInfoWindow);
		}

		private void HideAll()
		{
            scrollPanel.vertical = false;

			if (lblTitle != null)
			{
				lblTitle.gameObject.SetActive(false);
			}

            if(lblSubTitle != null)
			{
				lblSubTitle.gameObject.SetActive(false);
			}

			if (lblText != null)
			{
				lblText.gameObject.SetActive(false);
			}

            if(btnGoToFacebook != null)
            {
				btnGoToFacebook.gameObject.SetActive(false);
            }

            // Action buttons have no null check here, unlike the optional labels and Facebook
            // button above.
            btnActions.ForEach(x => x.gameObject.SetActive(false));
		}
	}
}
