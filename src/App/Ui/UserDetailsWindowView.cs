/*
 * Fills the user details header with name, level, trophies and team power texts, then a profile
 * picture. For the local user, the saved photo option picks between the profile photo and the
 * summoner portrait; other users always try the photo first. LoadProfile falls back to
 * LoadSummonerPortrait when no photo sprite comes back. Each path shows its own element and hides
 * the other.
 */
using App.Db;
using App.Usr.Data;
using Lib.Ui;
using Lib.Ui.Comp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class UserDetailsWindowView : Window
    {
        public CButton BtnBack;

        public Image PlayerProfileImage;
        public GameObject PnlSummonerPortrait;
        public TextMeshProUGUI PlayerLevelTxt;
        public TextMeshProUGUI PlayerTrophiesTxt;
        public TextMeshProUGUI PlayerNameTxt;
        public TextMeshProUGUI PlayerTeamPowerTxt;

        public void Init(UserInfo info)
        {
            this.PlayerNameTxt.text = info.Name;
            // The level text is the localized STR_BATTLE_ENERGY_UP string, a space and the last
            // known level.
            this.PlayerLevelTxt.text = Root.Instance.Text.GetText("STR_BATTLE_ENERGY_UP") + " " + info.LastKnownLevel;
            this.PlayerTeamPowerTxt.text = Root.Instance.Text.GetText("STR_TEAM_POWER", "value", info.TeamPower.ToString());
            // Team power stays visible only when the show_team_power experiment passes.
            if (!Root.Instance.Experimentation.Passes("show_team_power"))
            {
                this.PlayerTeamPowerTxt.gameObject.SetActive(false);
            }
            // Trophies come from the first arena's entry alone and read 0 when that entry is
            // missing.
            var trophies = 0;
            if (info.LastKnownTrophies.ContainsKey(App.Map.Arena.FIRST_ARENA))
            {
                trophies = info.LastKnownTrophies[App.Map.Arena.FIRST_ARENA];
            }

            this.PlayerTrophiesTxt.text = trophies.ToString();            

            if (info.Id.Equals(Root.Instance.Session.User.Id))
            {
            	if (Root.Instance.DataSaver.GetBool(OptionsDefs.Options.UseFacebookPhoto))
            	{
	            	LoadProfile(info);
	            }
	            else
	            {
	            	LoadSummonerPortrait(info);
	            }
            }
            else
            {
            	LoadProfile(info);
            }
        }

        private void LoadProfile(UserInfo info)
        {
            // The photo request runs as a coroutine on this view; the callback chooses what is
            // displayed once it ends.
            StartCoroutine(UiHelper.GetProfilePhoto((spr) =>
            {
                if (spr != null)
                {
                    PnlSummonerPortrait.SetActive(false);
                    PlayerProfileImage.gameObject.SetActive(true);
                    PlayerProfileImage.sprite = spr;
                }
                else
                {
                    LoadSummonerPortrait(info);
                }
            }, info.Customization));
        }

        private void LoadSummonerPortrait(UserInfo info)
        {
            PnlSummonerPortrait.SetActive(true);
            PlayerProfileImage.gameObject.SetActive(false);
            // The portrait is created under the portrait panel. The callback marks it as the
            // player's icon only for the local user and refreshes it with the body id and sprite
            // options.
            Root.Instance.AsyncFactory.Ui.CreateSummonerPortrait(PnlSummonerPortrait.transform, false,
                                           info.Customization.BodyId,
                                           portrait =>
                                           {
                                               if (portrait != null)
                                               {
                                                   var summonerIcon = portrait.GetComponent<CustomSummonerIcon>();
                                                   if (summonerIcon != null)
                                                   {
                                                       summonerIcon.IsPlayerIcon = info.Id.Equals(Root.Instance.Session.User.Id);
                                                       summonerIcon.Refresh(info.Customization.BodyId, info.Customization.SpriteOptions);
                                                   }
                                               }
                                           });
        }
    }
}
