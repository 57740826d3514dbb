/*
 * Animates an XP bar from a starting value through a gained amount, rolling over levels along the
 * way. Init sets the start XP, the level, the gain and the level threshold, taken from the user's
 * level table when stats is null and from the card's required copies otherwise. StartAnimation
 * then lets Update call UpdateXpBar every frame. Each step raises OnXpUp or OnLevelUp and redraws
 * the bar through UnitXpBarView. OnFinished is raised when it stops, either because the gain is
 * spent, in which case XP and level snap to the stored user or card values, or because the maximum
 * level is reached.
 */
using App.Usr.Data;
using Lib.Ui;
using UnityEngine;

namespace App.Ui
{
    public class UnitXpBarController : Controller
    {
        public System.Action<int> OnLevelUp;
        public System.Action<float, float> OnXpUp;
        public System.Action OnFinished;

        #region Vars

        [SerializeField]
        private float BarStepSpeed = 5;

        private float xpCounter = 0;
        private float actualXP;
        private int actualLevel;
        private int maxLevel;

        private float levelUpXP;

        /// <summary>
        /// One percent of the current level's threshold. Each frame advances by this times
        /// BarStepSpeed, so at the default speed of 5 a bar needing 200 XP moves 10 XP per frame.
        /// </summary>
        private float onePercentStep = 0;
        /// <summary>
        /// Total XP to add. It is compared against xpCounter rather than actualXP, so the target
        /// survives level rollovers.
        /// </summary>
        private float totalXp;

        private CardInfo unitStats;
        private UnitXpBarView View;

        public bool IsPlaying { get; private set; }
        #endregion
        #region Unity engine

        protected override void Awake()
        {
            base.Awake();
            this.View = GetComponent<UnitXpBarView>();
        }
        #endregion
        #region Controller

        public void Init(float actualXp, float xpGained, int actualLevel, CardInfo stats = null)
        {
            IsPlaying = false;
            xpCounter = 0;
            actualXP = actualXp;
            // UserLevels is indexed by level minus one, so level 1 reads entry 0.
            levelUpXP = stats == null ? Context.User.Data.UserLevels[actualLevel - 1].XPNeeded : stats.CopiesRequired;
            totalXp = xpGained;
            this.actualLevel = actualLevel;
            maxLevel = stats == null ? Context.User.Data.Globals.MaxSummonerLevel : stats.MaxLevel;
            unitStats = stats;
            onePercentStep = levelUpXP / 100;

            SetBarProgress(actualXp, levelUpXP);
        }

        public void StartAnimation()
        {
            IsPlaying = true;
        }

        public void StopAnimation()
        {
            IsPlaying = false;
        }

        public void SetBarProgress(float xp, float levelUpXp)
        {
            float levelBarFill = xp/levelUpXp;
            string currentLevelXp = ((int)xp) + "/" + ((int)levelUpXp);
            if (View != null)
            {
                if (xp > 0)
                    View.SetXpBar(levelBarFill, currentLevelXp);
                else
                    View.SetXpBar(0, currentLevelXp);
            }
        }

        public void SetFullBar()
        {
            if (View != null)
            {
                View.SetXpBar(1, Context.TextManager.GetText("STR_UNIT_PROGRESS_MAX"));
            }
        }

        void UpdateXpBar()
        {
            if (xpCounter < totalXp)
            {
                actualXP += onePercentStep * BarStepSpeed;

                xpCounter += onePercentStep * BarStepSpeed;
                if (actualXP >= levelUpXP)
                {
                    // Surplus carries into the next level: with a threshold of 100, reaching 104
                    // leaves 4.
                    actualXP -= levelUpXP;

                    actualLevel++;
                    // The level is clamped to maxLevel before the next threshold is looked up.
                    if (actualLevel >= maxLevel)
                    {
                        actualLevel = maxLevel;
                    }

                    if (unitStats == null)
                    {
                        levelUpXP = Context.User.Data.UserLevels[actualLevel - 1].XPNeeded;
                    }
                    else
                    {
                        // Later card thresholds come from GetLevelUpCount, based on level and
                        // rarity, rather than from CopiesRequired.
                        levelUpXP = Context.User.Data.Utils.GetLevelUpCount(actualLevel, unitStats.Definition.Rarity);
                    }

                    onePercentStep = levelUpXP / 100;

                    if (OnLevelUp != null)
                    {
                        OnLevelUp(actualLevel);
                    }
                }

                // The last step can overshoot the gain; swapping in the stored values makes the
                // final frame show the real totals.
                if (xpCounter >= totalXp)
                {
                    if (unitStats == null)
                    {
                        actualXP = Context.User.CurrentXp;
                        actualLevel = Context.User.Level;
                    }
                    else
                    {
                        actualXP = unitStats.Count;
                        actualLevel = unitStats.Level;
                    }

                    IsPlaying = false;
                }

                if (actualLevel >= maxLevel)
                {
                    SetFullBar();
                    IsPlaying = false;
                }
                else
                {
                    if(OnXpUp != null)
                    {
                        OnXpUp(actualXP, levelUpXP);
                    }

                    SetBarProgress(actualXP, levelUpXP);
                }

                if (!IsPlaying)
                {
                    if(OnFinished != null)
                    {
                        OnFinished();
                    }
                }
            }
        }
        #endregion

        void Update()
        {
            if (IsPlaying)
            {
                UpdateXpBar();
            }
        }

    }
}
