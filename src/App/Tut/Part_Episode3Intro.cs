/*
 * Builds the story intro parts for episodes 3 and 4. They are identical except for the window
 * parameter ("Episode03" or "Episode04"). When the battle named by stepData.Condition1 loads, the
 * game is paused and the EpisodeIntroWindow opens. Closing that window ends the part and unpauses
 * the game.
 */
using UnityEngine;
using Lib.Ui;
using Lib.Ui.Evt;
using Lib.Res;
using App.Db;

namespace App.Tut
{
	public static class Part_Episode3Intro
	{
		public static Part Create(UiContext context, string id, TutorialStep stepData)
		{
			Part part = new Part(id);

			part.StartTriggers.Add(new Trigger() {
				Name = Lib.Ui.Evt.Types.BattleLoaded.ToString(),
				Param = stepData.Condition1,
			});

			PauseGameAction pauseAction = new PauseGameAction(true);
			PauseGameAction unpauseAction = new PauseGameAction(false);

			OpenWindowAction openEpisode = new OpenWindowAction("EpisodeIntroWindow", "Episode03", context);

			// Pausing is added before opening the window, so the battle is frozen before the intro
			// appears.
			part.StartActions.Add(pauseAction);
			part.StartActions.Add(openEpisode);

			part.EndTriggers.Add(new Trigger() {
				Name = Types.WindowClose.ToString(),
				Param = "EpisodeIntroWindow",
			});

			// The unpause action is separate from the pause action and runs only when the intro
			// window closes.
			part.EndActions.Add(unpauseAction);
			return part;
		}
	}

	public static class Part_Episode4Intro
	{
		public static Part Create(UiContext context, string id, TutorialStep stepData)
		{
			Part part = new Part(id);

			part.StartTriggers.Add(new Trigger() {
				Name = Lib.Ui.Evt.Types.BattleLoaded.ToString(),
				Param = stepData.Condition1,
			});

			PauseGameAction pauseAction = new PauseGameAction(true);
			PauseGameAction unpauseAction = new PauseGameAction(false);

			OpenWindowAction openEpisode = new OpenWindowAction("EpisodeIntroWindow", "Episode04", context);

			// Same pause-then-open order as the episode 3 intro.
			part.StartActions.Add(pauseAction);
			part.StartActions.Add(openEpisode);

			part.EndTriggers.Add(new Trigger() {
				Name = Types.WindowClose.ToString(),
				Param = "EpisodeIntroWindow",
			});

			part.EndActions.Add(unpauseAction);
			return part;
		}
	}
}
