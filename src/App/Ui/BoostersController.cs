/*
 * Keeps a list of booster items under this transform, one per effect type. AddBooster either
 * refreshes an existing item of the same type or instantiates a new one from a prefab, wiring its
 * finish callback to removal and giving it a tooltip. Update asks each item to refresh its
 * countdown once a second. An item whose time has run out removes and destroys itself through that
 * callback.
 */
using System.Collections.Generic;
using Lib.Ui;
using UnityEngine;
using App.Usr.Data;
using System;

namespace App.Ui
{
    public class BoostersController : Controller
    {
        List<BoosterItemController> boosters;
        GameObject boosterRes;
        float refreshCoundownTimer;

        protected override void Awake()
        {
            base.Awake();
            boosters = new List<BoosterItemController>();
        }

        public void AddBooster(TimedUserEffect boosterEffect)
        {
            // Items are matched by EffectType alone, so a second effect of the same type replaces
            // the stored effect instead of adding a row.
            var existingBooster = boosters.Find(x => x.BoosterEffect.EffectType.Equals(boosterEffect.EffectType));

            if (existingBooster != null)
            {
                existingBooster.Refresh(boosterEffect);
            }
            else
            {
                // The prefab is loaded on first use and cached for later additions.
                if (boosterRes == null)
                {
                    boosterRes = Context.ResourceManager.LoadPrefab("Prefabs/Ui/Components/Menu/LandingScene/BoosterItem");
                }
                GameObject boosterObj = Instantiate(boosterRes);
                BoosterItemController booster = boosterObj.GetComponent<BoosterItemController>();
                booster.InjectUiContext(Context);
                booster.Init(boosterEffect);
                booster.OnCountdownFinished = RemoveBooster;
                boosters.Add(booster);
                AddTooltip(booster);
                RectTransform rt = boosterObj.GetComponent<RectTransform>();
                rt.SetParent(transform);
                rt.localScale = Vector3.one;
            }
        }

        private void RemoveBooster(BoosterItemController boosterToRemove)
        {
            boosters.Remove(boosterToRemove);
            Destroy(boosterToRemove.gameObject);
        }

        private void AddTooltip(BoosterItemController booster)
        {
            TooltipController tooltipController = booster.gameObject.AddComponent<TooltipController>();
            tooltipController.TooltipPlacement = TooltipController.Placement.LEFT;

            // Any type not listed below falls back to the coin tooltip key; the comparisons are
            // exact, case-sensitive string matches.
            var textKey = "STR_BOOSTER_COIN_TOOLTIP";
            if (booster.BoosterEffect.EffectType.Equals("DropBoost"))
                textKey = "STR_BOOSTER_LOOT_TOOLTIP";
            else if (booster.BoosterEffect.EffectType.Equals("XPBoost"))
                textKey = "STR_BOOSTER_XP_TOOLTIP";
            else if (booster.BoosterEffect.EffectType.Equals("monthly"))
                textKey = "STR_GEMSHOP_ITEM_NAME_SUBSCRIPTION";
        
        
            tooltipController.SetText(Context.TextManager.GetText(textKey));
        }

        void Update()
        {
            float t = Time.time;
            // refreshCoundownTimer starts at 0, so the first Update refreshes at once; after that
            // it is pushed one second past the current time.
            if (t > refreshCoundownTimer)
            {
                for (int i = 0; i < boosters.Count; i++)
                {
                    boosters[i].RefreshBoosterCountdown();
                }
                refreshCoundownTimer = t + 1;//refresh every second
            }
        }
    }
}
