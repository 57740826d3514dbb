/*
 * Once the TrophyExchangeWindow finishes closing, waits for every window to close and then
 * highlights the Arena button under MainButtons with a vertically mirrored pointer. At start it
 * also cancels the map's automatic "versuswindow" action. A click on Arena ends the part and
 * removes the highlight.
 */
using Lib.Ui;
using Map;
using System;
using UnityEngine;

namespace App.Tut
{
	public static class Part_NewArena
	{
		public static Part Create(UiContext context, string id)
		{
			var result = new Part(id);
			result.StartTriggers.Add(new Trigger() { Name = Evt.Types.WindowCloseFinisihed.ToString(), Param = "TrophyExchangeWindow" });

			var highlightArenaBtn = new HighlightAction("Arena", string.Empty, context, true, "MainButtons", null, true, true, true, false, true);
			highlightArenaBtn.pointerMirroredY = true;
			var unhighlightArenaBtn = new HighlightAction("Arena", string.Empty, context, false, "MainButtons", null, true, true, true, false, true);
			unhighlightArenaBtn.ConnectedAction = highlightArenaBtn;


			var waitAllWindowsClosed = new WaitForEventAction(Evt.Types.AllWindowsClosed.ToString(), string.Empty);
			waitAllWindowsClosed.EvenAction = delegate
			{
				highlightArenaBtn.Perform();
			};


			var ta = new TAction();
			// Cancels the automatic action only when a WorldMap is in the scene; without one it
			// does nothing.
			ta.PerformAction = delegate
			{
				var map = UnityEngine.Object.FindObjectOfType<WorldMap>();
				if (map != null)
				{
					map.CancelAutomaticActions("versuswindow");
				}
			};


			result.StartActions.Add(waitAllWindowsClosed);
			result.StartActions.Add(ta);
			result.EndTriggers.Add(new Trigger() { Name = Evt.Types.Click.ToString(), Param = "Arena" });
			result.EndActions.Add(unhighlightArenaBtn);


			return result;
		}

	}
}
