/*
 * Controls one battle. It holds the mission, config, pool and selected parameters, and exposes the
 * logic, visual and scheduler plus a speed coefficient. It offers Init, Pause, Resume, Quit,
 * autoplay and speed control. Callers learn of loading steps, load finish and quitting through
 * settable Action properties, and Pause takes a flag that limits it to logic.
 */
using App.Battle;
using App.Db;

namespace App.Vis {
	public interface IBattleSession {
		System.Action QuitAction { get; set;}
		System.Action LoadFinishAction { get; set;}
		System.Action<int> LoadStepAction { get; set;}
		Mission CurrentMission { get; set;}	
		IBattlePool BattleCache { get; set;}
		BattleConfig BattleConfig { get; set;}
		BattleLogic BattleLogic { get;}
		BattleModes BattleMode { get;}
		BattleVisual BattleVisual { get; }
		BattleSessionScheduler BattleScheduler { get;}
		SelectedBattleParams BattleParams { get; set;}
		float BattleSpeedCoef { get;}

		void Init();

		void Pause(bool logicOnly);
		void Resume();
		void Quit();

		void SetAutoplay(bool enable);
		void SetBattleSpeed(float speed);
	}
}
