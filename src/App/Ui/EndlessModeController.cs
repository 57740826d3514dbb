/*
 * Runs the endless-mode overlay during a battle: the reward counter, the chest or coin panel, and
 * the boss profile bar. Init subscribes to three battle-logic events, so it must run before those
 * events fire. Wave completions compute the reward from the mission's EndlessWave and
 * EndlessAmount and update a card or coin counter. The mission's MapIcon decides which counter is
 * used. Each new boss fills the enemy profile and subscribes to its hit event to drive the health
 * bar. The boss's death removes that subscription and closes the bar.
 */
using Lib.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
  //===========================================================================
  public class EndlessModeController : Controller
  {
    [SerializeField] private GameObject pnlEndlessReward;
    [SerializeField] private Text lblCoins;
    [SerializeField] private Text lblCards;
    [SerializeField] private Text lblGems;
    [SerializeField] private Image imgChest;
    [SerializeField] private GameObject pnlCoins;

    [SerializeField]
    private Animator coinsAnimator;

    [SerializeField]
    private Animator gemsAnimator;

    [SerializeField]
    private Animator cardsAnimator;

    private GameSceneController gameSceneCntr;
    private Ui.SummonerProfile enemyProfile;
    /// <summary>
    /// Last chest type whose icon was requested, so UpdateChest does not reload the same sprite.
    /// </summary>
    private string tmpChestType;
    /// <summary>
    /// Last reward shown, used to flash the counter only when the value changes.
    /// </summary>
    private int currentAmount = 0;
    private bool isCardEndless;

    //==========================================================================
    protected override void Awake()
    {
      // The reward panel stays hidden until the first wave completes.
      pnlEndlessReward.SetActive(false);
    }

    //==========================================================================
    public void Init(GameSceneController gameSceneController, Ui.SummonerProfile profile)
    {
      gameSceneCntr = gameSceneController;
      enemyProfile = profile;
      tmpChestType = string.Empty;
      currentAmount = 0;

      gameSceneCntr.Params.BattleLogic.Events.OnEndlessWaveCompleted += OnWaveCompleted;
      gameSceneCntr.Params.BattleLogic.Events.OnNewEndlessBoss += OnNewEndlessBoss;
      gameSceneCntr.Params.BattleLogic.Events.OnEndlessBossDeath += OnEndlessBossDeath;

      enemyProfile.gameObject.SetActive(false);

      lblCoins.transform.parent.gameObject.SetActive(false);
      lblCards.transform.parent.gameObject.SetActive(false);
      lblGems.transform.parent.gameObject.SetActive(false);

      // A mission whose MapIcon is "Card" counts as a card endless mode; any other value uses
      // coins.
      isCardEndless = gameSceneCntr.Params.BattleSession.CurrentMission.MapIcon.Equals("Card");

      if (isCardEndless)
      {
        string chestType = "wooden"; //default for safety
        // The chest type is read from the user's chests only when the mission names a chest id
        // that the user has; otherwise "wooden" is used.
        if (!string.IsNullOrEmpty(gameSceneCntr.Params.BattleSession.CurrentMission.EndlessChestId) &&
          Context.User.Data.Chests.ContainsKey(gameSceneCntr.Params.BattleSession.CurrentMission.EndlessChestId))
        {
          chestType = Context.User.Data.Chests[gameSceneCntr.Params.BattleSession.CurrentMission.EndlessChestId].ChestType;
        }
        UpdateChest(chestType);
      }
      imgChest.gameObject.SetActive(isCardEndless);
      pnlCoins.SetActive(!isCardEndless);
    }

    //==========================================================================
    private void OnEndlessBossDeath(Battle.Components.IVisualUnit iBossVisual)
    {
      var bossVisual = iBossVisual as Vis.Visual;
      // Removes the hit handler added in OnNewEndlessBoss so the dead boss no longer drives the
      // bar.
      bossVisual.OnVisualHit -= UpdateBossHealthBar;
      gameSceneCntr.UIComposeAnimator.SetTrigger("EnemyBarClose");
    }

    //==========================================================================
    private void OnNewEndlessBoss(Battle.Components.IVisualUnit iBossVisual)
    {
      var bossVisual = iBossVisual as Vis.Visual;
      Db.UnitDefinition uDef = Context.User.Data.Units[bossVisual.Prototype.name];
      this.enemyProfile.ResestBar();
      string unitName = Context.TextManager.GetText(uDef.Name); //we set the mini-boss name as BL target name
      // Mini-bosses, whose prototype names start with "MB_", show the plain unit name. Other
      // bosses get a name built with their star count.
      if (!bossVisual.Prototype.name.StartsWith("MB_"))
      {
        unitName = TextUtils.GetUnitName(uDef.Name, bossVisual.Stars, Context.TextManager); //if it's a real boss, we show its star count
      }
      this.enemyProfile.playerName.text = unitName;
      this.enemyProfile.level.text = Context.TextManager.GetText("STR_LEVEL") + " " + bossVisual.Level;
      this.enemyProfile.level.transform.parent.gameObject.SetActive(true);

      this.enemyProfile.FcbPortrait.gameObject.SetActive(false);
      this.enemyProfile.gameObject.SetActive(true);

      enemyProfile.endlessBossPortrait.transform.parent.gameObject.SetActive(true);
      // The portrait object's name stores the prototype name plus stars as a tag. The sprite is
      // requested only when that tag differs, and the callback checks that the image still exists
      // before setting it.
      if (!enemyProfile.endlessBossPortrait.name.Equals(bossVisual.Prototype.name + "_" + bossVisual.Stars))
      {
        Root.Instance.StartCoroutine(Root.Instance.AsyncFactory.Ui.GetCardPortrait(bossVisual.Prototype.name, 1,
          (Sprite spr) =>
             {
               if (enemyProfile.endlessBossPortrait != null)
               {
                 enemyProfile.endlessBossPortrait.name = bossVisual.Prototype.name + "_" + bossVisual.Stars;
                 enemyProfile.endlessBossPortrait.sprite = spr;
               }
             }, 
          enemyProfile.endlessBossPortrait, true));
      }
      
      bossVisual.OnVisualHit += UpdateBossHealthBar;
      gameSceneCntr.UIComposeAnimator.SetTrigger("EnemyBarOpen");
    }

    //==========================================================================
    private void UpdateBossHealthBar(Vis.Visual visual, float hpCoef)
    {
      enemyProfile.SetHP(hpCoef);
    }

    //==========================================================================
    private void ShowReward(bool state)
    {
      pnlEndlessReward.SetActive(state);
    }

    //==========================================================================
    private void UpdateChest(string chestType)
    {
      // Init clears tmpChestType, so the first call after Init loads the icon. Later calls with
      // the same type do nothing.
      if (!tmpChestType.Equals(chestType))
      {
        Root.Instance.AsyncFactory.Ui.GetShopItemIcon("Sprites/Icons/BattleChest_" + chestType, 
          (Sprite spr) => 
             {
               if (imgChest != null)
               {
                 imgChest.sprite = spr;
               }
             }, 
          imgChest);
        tmpChestType = chestType;
      }
    }

    //==========================================================================
    private void UpdateReward(int amount)
    {
      // In card mode, the counter appears only for positive amounts, and its text changes only
      // with the value. In coin mode, the text is written on every call, and the panel appears and
      // flashes as in card mode.
      if (isCardEndless)
      {
        if (amount > 0)
        {
          lblCards.transform.parent.gameObject.SetActive(true);
          if (currentAmount != amount)
          {
            lblCards.text = amount.ToString();
            cardsAnimator.SetTrigger("Flash");
            currentAmount = amount;
          }
        }
      }
      else
      {
        lblCoins.text = amount.ToString();
        if (amount > 0)
        {
          lblCoins.transform.parent.gameObject.SetActive(true);
          if (currentAmount != amount)
          {
            lblCoins.text = amount.ToString();
            coinsAnimator.SetTrigger("Flash");
            currentAmount = amount;
          }
        }
      }
    }

    //==========================================================================
    private void OnWaveCompleted(int wave, bool final, bool visible)
    {
      if (wave == 1)
      {
        // Wave 1 reveals the reward panel hidden in Awake.
        ShowReward(true);
      }
      App.Db.Mission mission = gameSceneCntr.Params.BattleSession.CurrentMission;
      int amount = 1;
      if (mission.EndlessWave > 0)
      {
        // Integer division grows the reward by EndlessAmount for every full block of EndlessWave
        // waves. For example, with EndlessWave 5 and EndlessAmount 10, wave 4 gives 10 and wave 7
        // gives 20. When EndlessWave is 0 or less, the amount stays 1.
        amount = wave / mission.EndlessWave * mission.EndlessAmount + mission.EndlessAmount;
      }

      UpdateReward(amount);
    }
  }
}
