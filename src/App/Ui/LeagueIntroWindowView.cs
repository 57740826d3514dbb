/*
 * Holds the league intro screen's widgets and exposes setters for the controller: league name,
 * white-out tint, tap hint, unlock text and the panel that receives the reward cards. Init
 * stretches the window to fill its parent.
 */
using Lib.Ui;
using UnityEngine;
using App.Db;
using App.Usr.Data;
using UnityEngine.UI;
using Random = UnityEngine.Random;


namespace App.Ui
{
  public class LeagueIntroWindowView : Window
  {
    [SerializeField] private Text leagueName;
    [SerializeField] private Image ImgWhiteOut;
    [SerializeField] private Text tapToContinue;
    [SerializeField] private Text nextLeagueUnlock;
    [SerializeField] private RectTransform cardPanel;
    [SerializeField] private Color whiteOutColor;

	public override void Init(object param)
    {
      // Fit UI Panel
      RectTransform rt = this.gameObject.GetComponent<RectTransform>();
      // Zero offsets make the rect's edges match its anchors, so with stretched anchors it fills
      // the parent; the scale and position resets undo any values from the prefab.
      rt.offsetMin = Vector2.zero;
      rt.offsetMax = Vector2.zero;
		rt.localScale = Vector3.one;
		rt.localPosition = Vector3.zero;
    }

    public void AddCardReward(CardController card)
	{
		card.transform.SetParent (cardPanel);
		// Scale is reset after reparenting because SetParent keeps the world transform by default,
		// which can change localScale.
		card.transform.localScale = Vector3.one;
    }

	public void SetLeagueName(string name)
	{
		// Uses culture-independent casing, so "gold league" becomes "GOLD LEAGUE" whatever the
		// device locale.
		leagueName.text = name.ToUpperInvariant ();
	}

	public void SetWhiteOutColor(bool openedFromChest)
	{
		// Pure white when opened from a chest; otherwise the color set in the inspector.
		ImgWhiteOut.color = openedFromChest ? Color.white : whiteOutColor;
	}

	public void ShowTapToContinue(bool show)
	{
		tapToContinue.enabled = show;
	}

	public void SetUnlocksText(string text)
	{
		nextLeagueUnlock.text = text;
	}

	public void ShowUnlocksText(bool show)
	{
		nextLeagueUnlock.enabled = show;
	}

	public void ShowUnlocksPanel(bool show)
	{
		cardPanel.gameObject.SetActive (show);
	}
  }
}
