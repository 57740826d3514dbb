/*
 * Defines what battle code needs from a session: callbacks for load progress, load completion and
 * quit, plus the current mission, config, pool, scheduler, visual and logic, and controls for
 * pause, resume, quit, speed and autoplay. BattleSession and BattlePreviewSession both implement
 * it.
 */
using System;
using App.Battle;
using App.Db;
using App.Vis.Eff;
using Lib.Res;
using Lib.Ui;
using UnityEngine;

namespace App.Vis
{
    public interface IBattleSession
    {
        Action QuitAction { get; set; } //right now only used in windows
        Action LoadFinishAction { get; set; } //dispatched after the battle load process is finished
        /// <summary>
        /// Receives loading progress as a percentage, which BattleSession raises from 2 up to 100.
        /// </summary>
        Action<int> LoadStepAction { get; set; }
        Mission CurrentMission { get; set; }

        IBattlePool BattleCache { get; set; }
        BattleConfig BattleConfig { get; set; }
        BattleSessionScheduler BattleScheduler { get; }
        BattleVisual BattleVisual { get; }
        BattleLogic BattleLogic { get; }
        BattleModes BattleMode { get; }
        SelectedBattleParams BattleParams { get; set; } //pvp battle mode params
        string ArenaId { get; }
        float BattleSpeedCoef { get; }

        void Pause(bool logicOnly = false);

        void Resume();

        void Quit();

        void SetBattleSpeed(float speed);

        void SetAutoplay(bool enable);
    }
}
