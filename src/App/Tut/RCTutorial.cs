/*
 * Assembles the tutorial definition from the user's tutorial flow entries. It also defines the
 * basic action and trigger types that tutorial parts are built from. Create picks one flow, turns
 * each enabled step of that flow into a Part through TutorialFactory, and records which steps
 * share a group.
 */
using System.Collections.Generic;
using Lib.Ui;
using UnityEngine;
using System;
using App.Ui;
using App.Vis;
using System.Linq;
using App.Db;
using App.Battle;

namespace App.Tut
{
    #region Factory

    public class RCTutorial
    {
        public const string Swipe = "Swipe";
        public const string Zoom = "Zoom";
        public const string RateApp = "RateApp";
        public const string UpgradeUnit = "UpgradeUnit";
        public const string ChangeUnit = "ChangeUnit";
        public const string FreeChest = "FreeChest";
        public const string HeroRarityInfo = "HeroRarityInfo";
        public const string HealerHint = "HealerHint";
        public const string BoomziHint = "BoomziHint";
        public const string BarrelHint = "BarrelHint";
        public const string MortarHint = "MortarHint";
        public const string ArenaUnlocked = "ArenaUnlocked";
        public const string Episode2Intro = "Episode2Intro";
        public const string ShopFreeItems = "ShopFreeItems";

        public const string UnitSpawn_V2 = "UnitSpawn_V2";
        public const string UnitSpawnPractice_V2 = "UnitSpawnPractice_V2";
        public const string UnitSpawn2_V2 = "UnitSpawn2_V2";
        public const string EnergyUse_V2 = "EnergyUse_V2";
        public const string SpellUse_V2 = "SpellUse_V2";
        public const string ConsumableUse_V2 = "ConsumableUse_V2";
        public const string FirstMission_V2 = "FirstMission_V2";

        public const string TutOneMission_V3 = "TutOneMission";


        public static Tutorial.TutorialDef Create(UiContext context)
        {
            Dictionary<string, Part> parts = new Dictionary<string, Part>();
            List<List<string>> joinedParts = new List<List<string>>();
            string flowID = "FlowV2";

            // The flow is FlowV2 by default and becomes FlowV3 only when the FlowV3 experiment
            // passes.
            if (Root.Instance.Experimentation.Passes("FlowV3"))
            {
                flowID = "FlowV3";
            }

            //Find the max Group number
            int maxGroup = 0;
            // The maximum is taken over all entries, whatever their flow or enabled state. With an
            // empty list it stays 0, and groups below 0 are never visited.
            for (int i = 0; i < context.User.Data.TutorialFlow.Count; i++)
            {
                if (context.User.Data.TutorialFlow[i].Group > maxGroup)
                {
                    maxGroup = context.User.Data.TutorialFlow[i].Group;
                }
            }

            for (int gNum = 0; gNum <= maxGroup; gNum++)
            {
                //Sort and get all the steps inside the group
                var tFlowS = context.User.Data.TutorialFlow.Where(x => { return x.Enabled == true && x.Group == gNum && x.FlowID.Equals(flowID); }).OrderBy(x => x.Order).ToList();


                for (int i = 0; i < tFlowS.Count; i++)
                {
                    // Step Ids must be unique across the chosen flow, because Dictionary.Add
                    // throws on a duplicate key.
                    parts.Add(tFlowS[i].Id, TutorialFactory.CreateTutPart(tFlowS[i].Id, context, tFlowS[i]));
                }

                List<String> partsList;

                // Only groups with two or more steps are recorded as joined. For example, group 0
                // with steps A and B at Order 1 and 2 adds [A, B], while a lone step in group 1
                // adds nothing.
                if (tFlowS.Count > 1)
                {
                    partsList = tFlowS.Select(x => { return x.Id; }).ToList();
                    joinedParts.Add(partsList);
                }
            }


            var tutorials = new Tutorial.TutorialDef
            {
                Parts = parts,
                JoinedParts = joinedParts,
            };

            return tutorials;
        }
    }



    #endregion

    public class TAction
    {
        public TAction ConnectedAction;
        public System.Action PerformAction;

        /// <summary>
        /// Does nothing while PerformAction is unset, so an action can be created first and given a
        /// body later.
        /// </summary>
        public virtual void Perform()
        {
            if (PerformAction != null)
            {
                PerformAction();
            }
        }

        public virtual object GetSharedData()
        {
            return null;
        }
    }

    public class Trigger
    {
        public string Name;
        public string Param;
        public string Param2;
        public float Delay;

        public Trigger(float delay = 0)
        {
            Delay = delay;
        }

        /// <summary>
        /// Compares Name, Param and Param2 by string equality and ignores Delay, so triggers that
        /// differ only in delay count as equal.
        /// </summary>
        public bool IsEqual(Trigger trigger)
        {
            return Name == trigger.Name && Param == trigger.Param && Param2 == trigger.Param2;
        }
    }
}
