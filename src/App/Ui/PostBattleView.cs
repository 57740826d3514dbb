/*
 * Shows the end-of-battle screen. Init stretches the window to fullscreen and freezes the main
 * animation on its first frame. Callers then fill in the title, reward items, glows and button
 * actions. StartMainAnimation resumes playback and can be yielded on until the clip finishes. Each
 * button keeps only the last action given to it, because setting a new action removes the earlier
 * listeners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lib.Ui;
using TMPro;
using Lib.Ui.Comp;

namespace App.Ui
{
  public class PostBattleView : Window
  {
    [SerializeField] private CButton okButton;
    [SerializeField] private CButton rematchButton;
    [SerializeField] private TextMeshProUGUI titleLabel;
    [SerializeField] private Transform rewardItemsContainer;
    [SerializeField] private GameObject rootRewardPanel;
    [SerializeField] private GameObject lossImage;
    [SerializeField] private Animator mainAnimator;
    [SerializeField] private GameObject playerWinnerGlow;
    [SerializeField] private GameObject enemyWinnerGlow;
    [SerializeField] private GameObject winnerLabelContainer;
    [SerializeField] private GameObject winnerFXContainer;
    [SerializeField] private GameObject pnlButtons;
    
    #region Public Methods

    public override void Init(object param)
    {
      MakeFullscreen();

      // Starting at normalized time 0 with speed 0 holds the screen on the first frame of
      // PostBattleScreen until StartMainAnimation sets the speed back to 1.
      mainAnimator.Play("PostBattleScreen", 0, 0.0f);
      mainAnimator.speed = 0.0f;

      SetWinnerLabelContainer(false);
      SetWinnerFXContainer(false);
    }

    public void SetTitle(string title)
    {
      // A null or empty title hides the label instead of showing blank text.
      if(string.IsNullOrEmpty(title)){
        titleLabel.enabled = false;
      }else{
        titleLabel.enabled = true;
        titleLabel.text = title;
      }
    }

    public void InsertRewardItem(GameObject rewardItemGo)
    {
      InsertItem(rewardItemGo, rewardItemsContainer);
    }

    /// <summary>
    /// A null argument leaves that button's current listener in place rather than clearing it.
    /// </summary>
    public void SetButtonActions(System.Action okAction = null, System.Action rematchAction = null)
    {
      if(okAction != null)
        SetOkButtonAction(okAction);

      if(rematchAction != null)
        SetRematchButtonAction(rematchAction);
    }

    public void SetOkButtonAction(System.Action action)
    {
      // Clearing first keeps repeated calls from stacking handlers. A click hides the whole button
      // panel before the action runs, so the buttons disappear as soon as one is pressed.
      okButton.onClick.RemoveAllListeners();
      okButton.onClick.AddListener(() =>
      {
		pnlButtons.SetActive(false);
        action();
      });      
    }

    public void SetRematchButtonAction(System.Action action)
    {
      rematchButton.onClick.RemoveAllListeners();
      rematchButton.onClick.AddListener(() =>
      {
        action();
      });
    }

    public void SetRewardContainer(bool state)
    {
      rootRewardPanel.SetActive(state);
    }

    public void SetLossImage(bool state)
    {
      lossImage.SetActive(state);
    }

    public void SetRematchButton(bool state)
    {
      rematchButton.gameObject.SetActive(state);
    }  

    public void SetPlayerWinnerGlow(bool state)
    {
      playerWinnerGlow.SetActive(state);
    }

    public void SetEnemyWinnerGlow(bool state)
    {
      enemyWinnerGlow.SetActive(state);
    }

    public void SetWinnerLabelContainer(bool state)
    {
      winnerLabelContainer.SetActive(state);
    }

    public void SetWinnerFXContainer(bool state)
    {
      winnerFXContainer.SetActive(state);
    }

    public IEnumerator StartMainAnimation()
    {
      mainAnimator.speed = 1.0f;
      // WaitUntil checks once per frame. normalizedTime reaches 1.0 when the layer-0 state has
      // played through once, so the coroutine ends when the clip does.
      yield return new WaitUntil(() => mainAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f);
    }

    #endregion


    #region Private Methods

    /// <summary>
    /// SetParent with only a transform keeps the world position, so scale and local position are
    /// reset afterwards to put the item at the container's origin at unit size.
    /// </summary>
    private void InsertItem(GameObject scoreItemGo, Transform container)
    {
      scoreItemGo.transform.SetParent(container);
      scoreItemGo.transform.localScale = Vector3.one;
      scoreItemGo.transform.localPosition = Vector3.zero;
    }

    #endregion
  }
}
