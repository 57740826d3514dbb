/*
 * View for the league tier-up popup. Init runs the base setup and then stretches the window to its
 * parent. The setters fill the icon and texts, and SetButtonAction binds the OK button.
 */
using System;
using Lib.Ui;
using TMPro;
using UnityEngine;
using Comp = Lib.Ui.Comp;
using Image = UnityEngine.UI.Image;

namespace App.Ui
{
  public class LeagueTransitionView : Window
  {
    [SerializeField] private Comp.CButton btnOk;
    [SerializeField] private GameObject pnlLeague;
    [SerializeField] private Image imgLeagueIcon;
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI subtitle;
    [SerializeField] private TextMeshProUGUI tapToContinue;

    public override void Init(object param)
    {
      base.Init(param);

      //fit in parent
      RectTransform rt = gameObject.GetComponent<RectTransform>();

	  rt.offsetMin = Vector2.zero;
      // Zero offsets against stretched anchors make the window cover its parent.
      rt.offsetMax = Vector2.zero;
    }

	public void SetLeagueIcon(string leagueId)
	{
		// The sprite name is built from the id, so leagueId "3" loads "league_3" from the
		// "pvp_leagues" set.
		imgLeagueIcon.sprite = Root.Instance.UiManager.Resources.GetSprite("pvp_leagues", "league_"+leagueId);
	}

	public void SetSubTitle(string text)
	{
		subtitle.text = text;
    }

	public void SetTitle(string text)
	{
		title.text = text;
	}

	public void ShowTapHint(bool state)
	{
		tapToContinue.gameObject.SetActive (state);
	}

	public void SetButtonAction(Action action)
	{
		// Clearing first keeps repeated calls from stacking handlers; only listeners added in code
		// are removed, not ones set in the inspector.
		btnOk.onClick.RemoveAllListeners ();
		btnOk.onClick.AddListener(()=>
			{
				action();
			});
	}
  }
}
