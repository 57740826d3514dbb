/*
 * Builds the post-battle results window. Init reads the battle result and the persisted ChestData,
 * then sets the titles, score items, enemy icon, reward items (only on a win), loss image, rematch
 * button and winner glows. When the view reports that its open animation finished, a coroutine
 * plays the intro: an initial delay, the main view animation, crown animations for both sides in
 * an order set by the outcome, then the winner label and effects on their own delays. Awake
 * subscribes to the view event, so Init must have set param before that event fires.
 */
using App.Ui.Data;
using App.Usr.Data;
using static App.Vis.BattleVisual;
using App.Battle;
using System;
using System.Collections;
using Lib.Res;
using Lib.Ui;
using UnityEngine;
using App.Db;

namespace App.Ui
{
  public class PostBattleController : WindowController
  {
    public class Params
    {
      public BattleResult BattleResult;
      public CustomizationConfig EnemyCustomization;
      public String EnemyBodyId = Globals.SummonerMale;
      public string EnemyName = "Enemy";

      public Action ContinueAction;
      public Action RematchAction;
    }

    [SerializeField] private GameObject rewardItemPrefab;
    [SerializeField] private ScoreItem playerScoreItem;
    [SerializeField] private ScoreItem enemyScoreItem;
    [SerializeField] private PostBattleAnimationSettings animationSettings;

    private Params param;
    private PostBattleView view;
    private ChestData chestData;

    protected override void Awake()
    {
      base.Awake();

      // The view is taken from this same GameObject, not from View.
      view = GetComponent<PostBattleView>();
      view.OpenFinished += OnWindowOpenFinished;
		DestroyOnSceneLoad = false;
    }

    public override void Init(object parameters)
    {
      param = parameters as Params;
      // Must be a ChestData whenever the player won, because InitRewardPanel dereferences it.
      chestData = Root.Instance.PersistentData.GetData(RCUiConfig.DataKey.ChestData) as ChestData;

      bool playerWon = param.BattleResult.Status == BattleResult.ResultStatus.Won;
      // A status that is neither Won nor Lost counts as a draw, with both flags false.
      bool enemyWon = param.BattleResult.Status == BattleResult.ResultStatus.Lost;
      bool isPvE = param.BattleResult.Mode == BattleModes.Pve;
      // A null or empty user name falls back to the "STR_YOU" text.
      string playerName = (String.IsNullOrEmpty(Root.Instance.Session.User.Name)) ? Root.Instance.Text.GetText("STR_YOU") : Root.Instance.Session.User.Name;

      // Set the Titles
      InitTitles(playerWon, enemyWon);

      // Player
      playerScoreItem.Init(playerName, param.BattleResult.Trophies);

      // Enemy
      enemyScoreItem.Init(param.EnemyName, 0);
      // Enemy trophies are passed as 0 and then hidden.
      enemyScoreItem.HideTrophies();

      // Load the right enemy icon
      UiEnemyIconController enemyIconController = enemyScoreItem.GetComponent<UiEnemyIconController>();
      // A full customization is preferred; otherwise the body id is used, which defaults to
      // Globals.SummonerMale.
      if (param.EnemyCustomization != null)
      {
        enemyIconController.Init(param.EnemyCustomization);
      }
      else
      {
        enemyIconController.Init(param.EnemyBodyId);
      }

      // Add the Victory Chest Reward Item
      if (playerWon)
      {
        InitRewardPanel(chestData);
      }

      // active options
      view.SetRewardContainer(playerWon);
      view.SetLossImage(enemyWon);

      // A rematch is offered only after a PvE loss.
      view.SetRematchButton(isPvE && enemyWon);
      view.SetButtonActions(param.ContinueAction, param.RematchAction);

      // active winner glow
      view.SetPlayerWinnerGlow(playerWon);
      view.SetEnemyWinnerGlow(enemyWon);
    }

    private void InitRewardPanel(ChestData chestData)
    {
      // A SlotId of -1 means no free chest slot: the chest is shown in grayscale with the
      // "STR_CHEST_SLOTS_FULL" label.
      bool slotsFull = chestData.SlotId == -1;

      // add chest reward
      var chestReward = GetInitializedChestRewardItem(chestData.ChestVisual, slotsFull);
      InsertRewardItem(chestReward);

      // add coin reward in case
      if (chestData.SC > 0)
      {
        var soft = GetInitializedCoinReward(chestData.SC);
        InsertRewardItem(soft);
      }
    }

    private void InitTitles(bool playerWon, bool enemyWon)
    {
      // title
      string title = null;
      // Only a draw sets a main title; wins and losses pass null here and mark the winner through
      // the score item's title.
      if (!playerWon && !enemyWon)
      {
        title = Root.Instance.Text.GetText("STR_DRAW");
      }

      view.SetTitle(title);

      // subtitle
      playerScoreItem.SetTitle(playerWon ? Root.Instance.Text.GetText("STR_WINNER") : null);
      enemyScoreItem.SetTitle(enemyWon ? Root.Instance.Text.GetText("STR_WINNER") : null);
    }

    private PostBattleRewardItem GetInitializedChestRewardItem(string chestType, bool allSlotsFull)
    {
      // The sprite name comes from the chest visual, so "gold" loads "battlechest_gold" from the
      // "chests" set.
      Sprite chestImg = Root.Instance.UiManager.Resources.GetSprite("chests", "battlechest_" + chestType);

      PostBattleRewardItem chestReward = CreatePostBattleRewardItem();
      chestReward.SetImage(chestImg, allSlotsFull);

      string label = (allSlotsFull) ? Root.Instance.Text.GetText("STR_CHEST_SLOTS_FULL") : TextUtils.GetChestName(chestType, Context);

      chestReward.SetLabel(label);

      return chestReward;
    }

    private PostBattleRewardItem GetInitializedCoinReward(int coinsCount)
    {
      // Softcurrency
      Sprite softImg = Root.Instance.Res.Load<Sprite>("Sprites/Shop/shop_coins_pack");

      PostBattleRewardItem softReward = CreatePostBattleRewardItem();
      softReward.SetImage(softImg, false);

      // TextMeshPro rich text: the coin icon at size 40, then the count at size 30, so 25 shows
      // the icon followed by "25".
      softReward.SetLabel("<size=40><sprite name=\"ico_coins\"><size=30>" + coinsCount);

      return softReward;
    }

    private void InsertRewardItem(PostBattleRewardItem rewardItem)
    {
      view.InsertRewardItem(rewardItem.gameObject);
    }

    private PostBattleRewardItem CreatePostBattleRewardItem()
    {
      GameObject obj = Root.Instance.Res.Instantiate(rewardItemPrefab);
      return obj.GetComponent<PostBattleRewardItem>();
    }

    private void OnOkButtonClick()
    {
      Root.Instance.UiManager.WindowManager.CloseWindow(Name);
    }

    private void OnWindowOpenFinished(Window window)
    {
      StartCoroutine(StartAnimatedIntro());
    }

    private IEnumerator StartAnimatedIntro()
    {
      // Both enumerators are created here but do nothing until passed to StartCoroutine below.
      IEnumerator playerEnum = playerScoreItem.SetCrownsWithAnimation(param.BattleResult.PlayerCrowns, animationSettings.CrownsDelay);
      IEnumerator enemyEnum = enemyScoreItem.SetCrownsWithAnimation(param.BattleResult.EnemyCrowns, animationSettings.CrownsDelay);

      yield return new WaitForSeconds(animationSettings.InitialDelay);
      yield return StartCoroutine(view.StartMainAnimation());

      yield return new WaitForSeconds(animationSettings.AfterMainAnimationDelay);

      if (param.BattleResult.Status == BattleResult.ResultStatus.Won)
      {
        // The winner's crowns come first: on a win the player's run, then the pause, then the
        // enemy's.
        yield return StartCoroutine(playerEnum);
        yield return new WaitForSeconds(animationSettings.PlayerEnemyCrownsDelay);
        yield return StartCoroutine(enemyEnum);
      }
      else if (param.BattleResult.Status == BattleResult.ResultStatus.Lost)
      {
        yield return StartCoroutine(enemyEnum);
        yield return new WaitForSeconds(animationSettings.PlayerEnemyCrownsDelay);
        yield return StartCoroutine(playerEnum);
      }
      else
      {
        // On a draw both start together, but only the player's is awaited, so a longer enemy
        // sequence can still be running when the winner timers start.
        StartCoroutine(enemyEnum);
        yield return StartCoroutine(playerEnum);
      }

      // The label and effect timers start together, and this coroutine ends without waiting for
      // either.
      StartCoroutine(RunIn(()=> {
        view.SetWinnerLabelContainer(true);
      }, animationSettings.WinnerLabelDelay));

      StartCoroutine(RunIn(()=> {
        view.SetWinnerFXContainer(true);
      }, animationSettings.WinneFXDelay));
    }

    private IEnumerator RunIn(Action action, float delay)
    {
      yield return new WaitForSeconds(delay);
      // The action runs after the delay measured in scaled game time.
      action();
    }
  }
}
