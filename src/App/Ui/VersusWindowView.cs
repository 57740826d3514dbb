/*
 * Holds the versus screen's widgets for a controller to fill. Init stretches the window over its
 * parent and hides the stamina counter and its label when the "infinite_stamina" experiment
 * passes. SetChangeOpponentCost shows the price to change opponent, in coins or in gems.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class VersusWindowView : Window
    {
        public Animator FightButtonAnimator;
        public StaminaCounter StaminaCounter;
        public SkillPanel PlayerSkills;
        public SkillPanel EnemySkills;
        public GameObject PlayerTrophiesPanel;
        public GameObject EnemyTrophiesPanel;
        public GameObject EnemyProfilePanel;
        public GameObject LabelPanel;
        public CButton BattleButton;
        public CButton BtnBack;

        public Text BattleText;
        public Text StaminaText;

        public Image BattleLoadingImage;
        public Image PlayerProfileImage;
        public Image EnemyProfileImage;
        public Image OpponentBgImage;

        public Color NormalMissionColor;
        public Color BossMissionColor;

        public Text PlayerLevelTxt;
        public Text PlayerTrophiesTxt;
        public Text PlayerNameTxt;
        public Text PlayerKillerNameTxt;
        public Text PlayerTeamPowerTxt;
        public Text EnemyLevelTxt;
        public Text EnemyTrophiesTxt;
        public Text EnemyNameTxt;
        public Text EnemyKillerNameTxt;
        public Text EnemyTeamPowerTxt;

        public GameObject ChangeOpponentPanel;
        public Text ChangeOpponentResValue;
        public Image ChangeOpponentCoinsImage;
        public Image ChangeOpponentGemsImage;
        public CButton ChangeOpponentBtn;

        /// <summary>
        /// SetParent keeps the world position by default; MakeFullscreen later resets the local
        /// layout anyway.
        /// </summary>
        public override void SetParent(RectTransform parent)
        {
            transform.SetParent(parent);
        }

        public override void Init(object param)
        {
            MakeFullscreen();

            if(Root.Instance.Experimentation.Passes("infinite_stamina"))
            {
                StaminaCounter.gameObject.SetActive(false);
                LabelPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Soft currency wins whenever it is above zero. For example, Soft 0 and Hard 10 shows "10"
        /// with the gem icon, while Soft 50 and Hard 10 shows "50" with the coin icon. Exactly one
        /// of the two icons stays enabled.
        /// </summary>
        public void SetChangeOpponentCost(App.Db.Cost cost)
        {
            ChangeOpponentResValue.text = (cost.Soft > 0 ? cost.Soft : cost.Hard).ToString();

            if(cost.Soft > 0)
            {
                ChangeOpponentCoinsImage.enabled = true;
                ChangeOpponentGemsImage.enabled = false;
            }
            else
            {
                ChangeOpponentCoinsImage.enabled = false;
                ChangeOpponentGemsImage.enabled = true;
            }
        }

        /// <summary>
        /// Anchors spanning 0 to 1 with zero offsets stretch the window over its whole parent. The
        /// Vector3 values convert to Vector2, so z is dropped for anchors and offsets. The "as"
        /// cast throws if the window lacks a RectTransform.
        /// </summary>
        public void MakeFullscreen()
        {
            (transform as RectTransform).localPosition = Vector3.zero;
            (transform as RectTransform).localScale = Vector3.one;
            (transform as RectTransform).anchorMax = Vector3.one;
            (transform as RectTransform).anchorMin = Vector3.zero;
            (transform as RectTransform).offsetMin = Vector3.zero;
            (transform as RectTransform).offsetMax = Vector3.zero;
        }
    }
}
