// Stand-in for UniWebView 2.x (global component UniWebView): holds its settings, shows no page.
using System;
using SdkStandIn;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public string url;

	public void SetBackgroundColor(Color color) { SdkLog.Add("UniWebView", "SetBackgroundColor", color); }

	public void SetShowSpinnerWhenLoading(bool show) { SdkLog.Add("UniWebView", "SetShowSpinnerWhenLoading", show); }

	public void Load() { SdkLog.Add("UniWebView", "Load", url); }

	public void Show() { SdkLog.Add("UniWebView", "Show"); }

	/// <summary>Runs finishAction at once: there is no transition to wait for.</summary>
	public void Hide(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
	{
		SdkLog.Add("UniWebView", "Hide", fade, direction, duration);
		if (finishAction != null) finishAction();
	}
}
