/*
 * Holds the UI references for one arena battle log entry: texts, revenge cost icons and button,
 * portrait and slots. It has no logic of its own.
 */
using Lib.Ui.Comp;
using App.Net.Api;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace App.Ui
{
    public class ArenaBattleLogView : MonoBehaviour
    {
        public Text NameTxt, IdTxt, LevelTxt, ResultVictoryTxt, ResultDefeatTxt, TrophiesTxt, TimeTxt, OpponentTrophiesTxt, RevengeTxt, RevengeCostTxt;
        public Image RevengeGemsImg, RevengeCoinsImg;
        public CButton RevengeBtn;
        public Image PortraitImg;
        public List<SlotController> Slots;
    }
}
