/*
 * Fills the versus window from session data for VersusWindowController. The controller calls
 * LoadStamina and then LoadPVE or LoadPVP. Both build cards from one loaded prefab and place the
 * player team and enemy team through the controller's AddCardsSlots. Both then start profile image
 * loads, fill name, level, team power and trophy texts, and set up the change-opponent panel. PVE
 * takes the enemy from the mission's enemy team and summoner table; PVP takes it from the
 * opponent's UserInfo. Coroutines run on the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Db;
using App.Net.Api;
using App.Ui;
using App.Usr.Data;
using UnityEngine;
using UnityEngine.Events;

namespace App.Ui
{
    /// <summary>
    /// This class is used just to load all data in an organized way
    /// </summary>
    public class VersusWindowDataLoader : BaseCardContentLoader
    {
        /// <summary>
        /// Owning controller; every view access goes through its View.
        /// </summary>
        VersusWindowController versusController;

        public VersusWindowDataLoader(VersusWindowController versusController)
        {
            this.versusController = versusController;
        }

        public void LoadStamina()
        {
            // Current value and maximum both come from the user's stamina currency.
            var stamina = Root.Instance.Session.User.Stamina.Currency;
            versusController.View.StaminaCounter.SetStamina(stamina.Value, stamina.MaxValue);
            // Both the big buy button and the plus button open the stamina flow.
            versusController.View.StaminaCounter.BigBuyBtn.onClick.AddListener(() =>
            {
                HudHelper.OnStaminaClick(Root.Instance.Session.User);
            });
            versusController.View.StaminaCounter.PlusBtn.onClick.AddListener(() =>
            {
                HudHelper.OnStaminaClick(Root.Instance.Session.User);
            });
        }

        //allow to dymamicaly update team power
        public void RefreshTeamPower()
        {
            // Shows the stored profile team power through STR_TEAM_POWER's value placeholder; the
            // controller calls this after a card levels up.
            versusController.View.PlayerTeamPowerTxt.text = Root.Instance.Text.GetText("STR_TEAM_POWER", "value", Root.Instance.Session.User.Profile.TeamPower.ToString());
        }

        public void SetColorMode(Mission mission)
        {
            // Boss and MinorBoss missions get the boss color; every other mission type gets the
            // normal one.
            versusController.View.OpponentBgImage.color = mission.MissionType == MissionTypes.Boss || mission.MissionType == MissionTypes.MinorBoss ?
                 versusController.View.BossMissionColor : versusController.View.NormalMissionColor;
        }

        public void LoadPVE(Mission mission)
        {
            var card = LoadCardPrefab();
            // GetBattleCost reads the controller's mission, so Refresh must store it before
            // calling here; a cost of 5 shows "5x".
            versusController.View.StaminaText.text = versusController.GetBattleCost().Stamina.ToString() + "x";

            var playerCards = GetInitializedPlayerTeamCards(card);
            // Passing skipEmptySlots as true packs cards to the front and hides unused slots, for
            // both player and enemy.
            versusController.AddCardsSlots(playerCards, versusController.PlayerSlots, true);

            var enemyCards = GetInitializedEnemyCards(card, mission.EnemyTeam.Units);
            versusController.AddCardsSlots(enemyCards, versusController.EnemySlots, true);
            // In PVE the energy object on each enemy card is hidden.
            enemyCards.ForEach((x) =>
            {
                x.View.EnergyGo.SetActive(false);
            });

            // A null sprite leaves the current player image in place.
            versusController.StartCoroutine(UiHelper.GetProfilePhoto((spr) =>
            {
                if (spr != null)
                {
                    versusController.View.PlayerProfileImage.sprite = spr;
                }
            }, Root.Instance.Session.User.Customization));

            // The enemy icon is looked up by the enemy team's skin id.
            Root.Instance.AsyncFactory.Ui.GetProfileIcon(mission.EnemyTeam.SkinId,(spr) => {
                versusController.View.EnemyProfileImage.sprite = spr;
            },versusController.View.EnemyProfileImage);

            LoadPlayerProfile(false);
            LoadEnemySummonerProfile(mission);
            LoadChangeOpponent(false);
            SetColorMode(mission);
        }

        void LoadEnemySummonerProfile(Mission mission)
        {
            versusController.View.EnemyProfilePanel.SetActive(true);
            // The enemy name is a text key taken from the summoner table by the enemy team's name
            // and then localized. The level label is the STR_BATTLE_ENERGY_UP text followed by the
            // mission's enemy level.
            versusController.View.EnemyNameTxt.text = Root.Instance.Text.GetText(Root.Instance.Session.Data.EnemySummoners[mission.EnemyTeam.Name].Name);
            versusController.View.EnemyLevelTxt.text = Root.Instance.Text.GetText("STR_BATTLE_ENERGY_UP") + " " + mission.EnemyLevel;
            versusController.View.EnemyKillerNameTxt.enabled = false;
            versusController.View.EnemyTrophiesPanel.SetActive(false);
            versusController.View.EnemyTeamPowerTxt.enabled = false;
            versusController.View.EnemyTrophiesTxt.enabled = false;

            // Enemy team power is computed from each non-null unit's data and level, whereas PVP
            // shows the opponent's stored value.
            List<CardInfo> unitList = new List<CardInfo>();
            mission.EnemyTeam.Units.ForEach((x) =>
            {
                if (x != null)
                {
                    unitList.Add(CreateUnitInfo(Root.Instance.Session.Data.Units[x.UnitId], x.Level));
                }
            });

            versusController.View.EnemyTeamPowerTxt.enabled = true;
            int teamPower = Root.Instance.Session.Data.Utils.CalculateTeamPower(unitList);
            versusController.View.EnemyTeamPowerTxt.text = Root.Instance.Text.GetText("STR_TEAM_POWER", "value", teamPower.ToString());

        }

        void LoadChangeOpponent(bool pvp)
        {
            // PVE has no opponent change, so the panel is hidden.
            if (!pvp)
            {
                versusController.View.ChangeOpponentPanel.gameObject.SetActive(false);
            }
            else
            {
                // The cost is computed once at load and captured by the click handler, so the
                // shown cost is the one checked on click.
                Cost refreshOpponentCost = Root.Instance.Session.User.Data.Utils.GetDirectCumulativeCost(Root.Instance.Session.User, "Replace");
                versusController.View.ChangeOpponentPanel.gameObject.SetActive(true);
                versusController.View.SetChangeOpponentCost(refreshOpponentCost);

                versusController.View.ChangeOpponentBtn.onClick.AddListener(() =>
                {
                    var arena = versusController.Parameters.Arena;
                    // If affordable, a new candidate is requested for the arena. When one comes
                    // back, this window is closed and reopened with only Arena and Opponent set.
                    // That reruns Init in PVP mode with Revenge and Retry false. The loading
                    // indicator is hidden whether or not a candidate came back.
                    if (Root.Instance.Session.User.CanPay(refreshOpponentCost))
                    {
                        Root.Instance.UiManager.ShowNetActionLoading();

                        Root.Instance.Session.User.Actions.GetPvpCandidate(arena, true, (resp) =>
                        {
                            //Close just this window and refresh enemyUnits and enemyProfile
                            if (resp.Candidate != null)
                            {
                                Root.Instance.UiManager.WindowManager.CloseWindow(RCUiConfig.Window.VersusWindow, true);
                                Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.VersusWindow, new VersusWindowController.Params()
                                {
                                    Arena = arena,
                                    Opponent = resp.Candidate
                                }, true, false, false);
                            }

                            Root.Instance.UiManager.HideNetActionLoading();
                        });
                    }
                    else
                    {
                        // If not affordable, a not-enough-resources box can close all windows and
                        // open the shop. It opens coins when the cost has a soft part and gems
                        // otherwise.
                        UiMessageBox.OpenNotEnoughResources(refreshOpponentCost, () =>
                        {
                            Root.Instance.UiManager.WindowManager.CloseAllWindows();
                            HudHelper.OpenShop(refreshOpponentCost.Soft > 0 ? ShopContentLoader.CoinsCategory : ShopContentLoader.GemsCategory);
                        });
                    }
                });
            }
        }

        void LoadeEnemyProfile(UserInfo opponent)
        {
            versusController.View.EnemyProfilePanel.SetActive(true);
            // Falls back to the opponent's id when no name is set.
            versusController.View.EnemyNameTxt.text = !string.IsNullOrEmpty(opponent.Name) ? opponent.Name : opponent.Id;
            versusController.View.EnemyLevelTxt.text = Root.Instance.Text.GetText("STR_BATTLE_ENERGY_UP") + " " + opponent.LastKnownLevel;
            versusController.View.EnemyKillerNameTxt.enabled = false;
            versusController.View.EnemyTrophiesPanel.SetActive(true);
            versusController.View.EnemyTeamPowerTxt.text = Root.Instance.Text.GetText("STR_TEAM_POWER", "value", opponent.TeamPower.ToString());

            int curTrophies = 0;

            // Trophies show the opponent's last known count for this arena, or 0 when none is
            // recorded.
            if (opponent.LastKnownTrophies.ContainsKey(versusController.Parameters.Arena))
            {
                curTrophies = opponent.LastKnownTrophies[versusController.Parameters.Arena];
            }

            versusController.View.EnemyTrophiesTxt.text = curTrophies.ToString();
        }

        void LoadPlayerProfile(bool isPvp)
        {
            // Falls back to the localized STR_YOU when the user has no name.
            versusController.View.PlayerNameTxt.text = !string.IsNullOrEmpty(Root.Instance.Session.User.Name) ? Root.Instance.Session.User.Name : Root.Instance.Text.GetText("STR_YOU");
            versusController.View.PlayerLevelTxt.text = Root.Instance.Text.GetText("STR_BATTLE_ENERGY_UP") + " " + Root.Instance.Session.User.Level;
            versusController.View.PlayerKillerNameTxt.enabled = false;
            // The trophy panel is shown only in PVP.
            versusController.View.PlayerTrophiesPanel.SetActive(isPvp);
            int userTeamPower = Root.Instance.Session.User.Profile.TeamPower;
            int calculatedTeamPower = Root.Instance.Session.Data.Utils.CalculateTeamPower(Root.Instance.Session.User.GetTeam(0).Where(x => x != null).ToList());
            versusController.View.PlayerTeamPowerTxt.text = Root.Instance.Text.GetText("STR_TEAM_POWER", "value", userTeamPower.ToString());

            if (isPvp)
            {
                int curTrophies = 0;

                if (Root.Instance.Session.User.Trophies.ContainsKey(versusController.Parameters.Arena))
                {
                    curTrophies = Root.Instance.Session.User.Trophies[versusController.Parameters.Arena];
                }

                versusController.View.PlayerTrophiesTxt.text = curTrophies.ToString();

                // In PVP the enemy image is also requested by the key "enemySummoner". LoadPVP's
                // opponent photo coroutine writes the same image when it yields a sprite.
                Root.Instance.AsyncFactory.Ui.GetProfileIcon("enemySummoner",(spr) => {
                    versusController.View.EnemyProfileImage.sprite = spr;
                },versusController.View.EnemyProfileImage);
            }
        }

        public void LoadPVP(UserInfo opponent)
        {
            var card = LoadCardPrefab();
            versusController.View.StaminaText.text = versusController.GetBattleCost().Stamina.ToString() + "x";

            var playerCards = GetInitializedPlayerTeamCards(card);
            versusController.AddCardsSlots(playerCards, versusController.PlayerSlots, true);

            // Opponent units are converted to EnemyUnit so the same enemy card builder as PVE can
            // be used; equipped perks become ExtraPerks.
            var opponentUnits = new List<EnemyDefinition.EnemyUnit>(opponent.Units.Count);
            opponent.Units.ForEach(x =>
            {
                opponentUnits.Add(new EnemyDefinition.EnemyUnit() { UnitId = x.Id, Level = x.Level, ExtraPerks = x.EquippedPerks });
            });

            var enemyCards = GetInitializedEnemyCards(card, opponentUnits);
            versusController.AddCardsSlots(enemyCards, versusController.EnemySlots, true);

            //profile
            versusController.StartCoroutine(UiHelper.GetProfilePhoto((spr) =>
            {
                if (spr != null)
                {
                    versusController.View.PlayerProfileImage.sprite = spr;
                }
            }, Root.Instance.Session.User.Customization));

            // The opponent photo comes from their customization; a null sprite keeps the current
            // image.
            versusController.StartCoroutine(UiHelper.GetProfilePhoto(spr =>
            {
                if (spr != null)
                {
                    versusController.View.EnemyProfileImage.sprite = spr;
                }
            }, opponent.Customization)
            );


            LoadPlayerProfile(true);
            LoadeEnemyProfile(opponent);
            LoadChangeOpponent(true);
        }
    }
}
