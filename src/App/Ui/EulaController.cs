/*
 * Shows a page from the app's packaged Android assets in a UniWebView over a EulaView window. Init
 * registers OnUiEvent with the UI event dispatcher, and OnDestroy unregisters it unless the app is
 * quitting. The web view is hidden whenever any window opens. It shows again when a close finishes
 * with the window named EulaWindow on top.
 */
using UnityEngine;
using System;
using Lib.Ui;
using Lib.Ui.Evt;

namespace App.Ui
{
	
	public class EulaController : WindowController
	{
		[SerializeField]
		private UniWebView webView;

		private EulaView eulaView;

		public override void Init(System.Object param)
		{
			eulaView = View as EulaView;
			Root.Instance.UiManager.EventDispatcher.Register(OnUiEvent);

			var pageId = param as string;
			// The page name comes from the open param and is appended to the Android asset folder
			// path.
			webView.url = "file:///android_asset/" + pageId;
			webView.SetBackgroundColor(new Color(1f, 1f, 1f, 0f));
			webView.SetShowSpinnerWhenLoading(true);
			webView.Show();
			
			webView.Load();
			
			eulaView.BtnBack.onClick.AddListener(() => {
				ShowHideWebView(false);
				// The web view is hidden before the window closes.
				Context.WindowManager.CloseWindow(this.Name, false);
			});
		}
		
		private void OnUiEvent(Lib.Ui.Evt.Event evt)
		{
			if(evt.Type == Types.WindowCloseFinisihed)
			{
				var w = Context.WindowManager.GetActualWindow();
				if(w != null)
				{
						ShowHideWebView(w.Name.Equals("EulaWindow"));
				}
			}
			else if(evt.Type == Types.WindowOpen)
			{
				ShowHideWebView(false);
			}
		}
		
		private void ShowHideWebView(bool show)
		{
			if(show)
			{
				if(webView != null)
				{
					webView.Show();
				}
			}
			else
			{
				if(webView != null)
				{
					// Hides the view with no transition edge over 0.4 s, passing an empty
					// completion callback.
					webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, delegate() {	});
				}
			}
		}

		private void OnDestroy()
		{
			if(!Root.IsQuitting)
			{
				Root.Instance.UiManager.EventDispatcher.Unregister(OnUiEvent);
			}
		}
	}
}
