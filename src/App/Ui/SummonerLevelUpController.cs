/*
 * Controls the level-up window. Init stores an OpenAfter value, then the loader gathers the level
 * data and calls SetDataForUpgrade, which fills the view and starts its animations. A finished
 * touch first skips any running animation. The next finished touch leaves the window. For PVE it
 * reloads the map on the battle section; for PVP it does the same and also opens the arena window;
 * for OTHER it just closes this window.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Comp;
using App.Usr.Data;
using App.Db;
using App.Ui;

namespace App.Ui
{
    public class SummonerLevelUpController : WindowController
    {
        public enum OpenAfter
        {
            PVE,
            PVP,
            OTHER
        }

        [SerializeField]
        private SummonerLevelUpView summonerView;       
        public SummonerLevelUpView View { get { return summonerView; } }

        private OpenAfter openAfter;
        private Coroutine levelUpCoroutine;

        public override void Init(object param)
        {
			// param must be a boxed OpenAfter; any other type throws an InvalidCastException.
			openAfter = (OpenAfter)param;
            new SummonerLevelUpLoader().Load(this);
        }

        public void SetDataForUpgrade(SummonerLevelUpLoader.DataForUpgrade data)
        {
            View.SetDataForUpgrade(data);
            levelUpCoroutine = StartCoroutine(View.StartAnimsCoroutine(data));
        }

		void Update()
		{
			// Only touch input is read, and only the first touch ending counts as a tap.
			if (Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				if (touch.phase == TouchPhase.Ended)
				{
                    if(View.IsAnimRunning)
                    {
                        View.FinishAnims();
                    }
                    else
                    {
						LoadSceneParam param;
						
						if(openAfter == OpenAfter.PVE)
						{
							param = new LoadSceneParam();
							param.MainFrameSection = "Battle";
							param.UsedTransition = new LoadSceneParam.Transition(RCUiConfig.Transition.LoadingWithSplash);

	                        Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Map, param);
						}
						else if(openAfter == OpenAfter.PVP)
						{
							param = new LoadSceneParam();
							param.MainFrameSection = "Battle";
							param.UsedTransition = new LoadSceneParam.Transition(RCUiConfig.Transition.LoadingWithSplash);
							
							param.OpenWindow = new LoadSceneParam.WindowToOpen();
							param.OpenWindow.Name = RCUiConfig.Window.ArenaWindow;
							// The arena to show is the last played arena id read from saved data.
							param.OpenWindow.Param = new ArenaContentController.ArenaContentControllerParams {
								Arena = Root.Instance.DataSaver.GetString(RCUiConfig.DataKey.LastPlayedArenaId)
							};
							param.OpenWindow.AddBg = true;

							Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Map, param);
						}
						else if(openAfter == OpenAfter.OTHER)
						{
							Context.WindowManager.CloseWindow(Name);
						}

                        // Runs for every OpenAfter value, so the win and league chest windows are
                        // closed as well.
                        Context.WindowManager.CloseWindow(RCUiConfig.Window.WinChestWindow);
                        Context.WindowManager.CloseWindow(RCUiConfig.Window.LeagueChestWindow);
                    } 
				}
			}
		}
		
		private void OnDestroy()
		{
				if(levelUpCoroutine != null)
				{
					StopCoroutine(levelUpCoroutine);
				}
		}
    }
}
