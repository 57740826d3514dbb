/*
 * Runs the in-battle pause menu. Two switch controllers toggle sound effects and music: each
 * starts from the saved option and writes every flip to the game options. Home quits the battle
 * and loads the map scene, but it stays disabled until the second tutorial flow is finished.
 * Continue, also bound to the back key, reports the unpause, resumes the battle and closes the
 * menu. The battle and an optional pause callback arrive through PauseParams, which Init expects
 * as its parameter.
 */
using App.Net.Api;
using App.Ui.Data;
using System;
using UnityEngine;
using Vis = App.Vis;
using Res = Lib.Res;
using App.Vis;

namespace App.Ui {    
    
    public class PauseMenuController : Lib.Ui.WindowController {

        [SerializeField]
        private SwitchController sfxCntr;
        [SerializeField]
        private SwitchController musicCntr;

        private PauseMenuView pauseView;

        /// <summary>
        /// Init parameter: both buttons call into Battle, while OnPause is optional and checked for
        /// null before use.
        /// </summary>
        public class PauseParams {
            public Vis.IBattleSession Battle;
            public Action<bool> OnPause;
        }

        public override void Init(object param) {
            pauseView = View as PauseMenuView;
            PauseParams pParams = param as PauseParams;

            // Each switch starts from the stored option value, so the menu shows the state last
            // saved.
            sfxCntr.Init(SwitchController.SwitchType.ST_SFX, Root.Instance.DataSaver.GetBool(OptionsDefs.Options.SfxEnabled));
            // Both switches share OnSwitchClick, and each lambda captures which controller was
            // clicked so the handler can tell them apart by type.
            sfxCntr.View.BtnSwitch.onClick.AddListener(() => { OnSwitchClick(sfxCntr); });
            musicCntr.Init(SwitchController.SwitchType.ST_MUSIC, Root.Instance.DataSaver.GetBool(OptionsDefs.Options.MusicEnabled));
            musicCntr.View.BtnSwitch.onClick.AddListener(() => { OnSwitchClick(musicCntr); });

            pauseView.BtnHome.onClick.AddListener(() => {
                // The menu closes first, passing true where Continue passes false. The battle then
                // quits before the map scene load starts.
                Context.WindowManager.CloseWindow(Name, true);
                pParams.Battle.Quit();
                Lib.Ui.LoadSceneParam sceneParam = new Lib.Ui.LoadSceneParam();
                sceneParam.UsedTransition = new Lib.Ui.LoadSceneParam.Transition(RCUiConfig.Transition.LoadingWithSplash);
                // No completion callback is set, and the map opens on its Battle section.
                sceneParam.OnFinished = null;
                sceneParam.MainFrameSection = "Battle";
                Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Map, sceneParam);
            });

            // Until tutorial flow two is finished, Home stays visible but greyed and not
            // clickable, so it cannot be used to leave mid-tutorial.
            if (!Root.Instance.UiManager.Tutorial.FlowV2.IsTutV2Finished())
            {
                //Disable the home button
                pauseView.BtnHome.interactable = false;
                pauseView.BtnHome.SetGrayscale(1f, true);
            }

            // BackKeyClick makes the back key trigger Continue too; the button is given the
            // window's UI context alongside that.
            pauseView.BtnContinue.BackKeyClick = true;
            pauseView.BtnContinue.InjectUiContext(Context);
            pauseView.BtnContinue.onClick.AddListener(() => {
                // The optional callback is told false, meaning unpaused, before the battle resumes
                // and the menu closes.
                if (pParams.OnPause != null) pParams.OnPause(false);
                pParams.Battle.Resume();
                Context.WindowManager.CloseWindow(Name, false);
            });
        }

        static private Action<StartMissionResponse> atx;

        private void Restart() {
            Db.Mission mission = Root.Instance.PersistentData.GetData(RCUiConfig.DataKey.SelectedMission) as Db.Mission;
            Vis.SelectedBattleParams sbp = new Vis.SelectedBattleParams() {
                FriendId = string.Empty,
                Mode = Battle.BattleModes.Pve,
                Pvp = null,
                Seed = (int)(UnityEngine.Random.value * 1000000)
            };
            Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.SelectedBattleParams, sbp, false);
            Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.SelectedMission, mission, true);
            Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.ReinitBattle, new UnityEngine.Object(), false);

            Root.Instance.Session.User.Actions.StartMission(mission.Id, (StartMissionResponse resp) => {
                Vis.LevelLoadingVisual.Show(true, true, false, true);
                Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Game, null, false, Root.Instance.NotificationManager.PerformNotificationDeeplink);
            });
            
        }

        private void OnSwitchClick(SwitchController switchCntr)
        {
            // The switch flips first, so On already holds the new state when it is written. For
            // example, with sfx on, a click sets On to false and calls SetSfx(false).
            switchCntr.Switch();
            // Only the sfx and music types reach the game options; any other type gets no options
            // call.
            if (switchCntr.Type == SwitchController.SwitchType.ST_SFX)
            {                
                Root.Instance.GameOptions.SetSfx(switchCntr.On);
            }
            else if (switchCntr.Type == SwitchController.SwitchType.ST_MUSIC)
            {                
                Root.Instance.GameOptions.SetMusic(switchCntr.On);
            }
        }
    }
}
