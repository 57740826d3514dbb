/*
 * Builds reward cards and attaches them to mission views. One hero card is made for each mission
 * in the session data with a SpecialCardReward, and one arena card for each arena in every
 * episode, grouped under the arena's required mission id. Selecting a hero card opens the narrator
 * window with that hero's story text; selecting an arena card opens the arena info window. Cards
 * are placed only on missions found in map.missions that the user has not completed, in a one-row
 * grid with one column per card. Map's Episodes and missions must already be filled.
 */
using System.Linq;
using App.Ui;
using UnityEngine;

namespace App.Map
{
	public static class MapCardAssigner
	{
		public static void AssignCardsToMissions(Map map)
		{
			var missionCards = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<GameObject>>();
			var missionsWithReward = Root.Instance.Session.Data.Missions
                .Where(x => !string.IsNullOrEmpty(x.Value.SpecialCardReward))
                .Select(x => x.Value)
                .ToList();

			foreach (var mission in missionsWithReward)
			{
                string heroId = mission.SpecialCardReward;
                var unitDbInfo = Root.Instance.Session.Data.Units[heroId];

				var card = BaseCardContentLoader.CreateCard(BaseCardContentLoader.LoadCardPrefab());
                BaseCardContentLoader.FillCard(Root.Instance.Session.Data.Units[heroId], card);
				missionCards.Add(mission.Id, new System.Collections.Generic.List<GameObject>() { card.gameObject });

				// heroId is a per-iteration local, so each card shows its own hero's text, looked
				// up as "STR_HERO_STORY_" plus the upper-case id.
				card.SelectAction += (c) =>
				{
					var uiManager = Root.Instance.UiManager.WindowManager;

					var windowId = RCUiConfig.Window.TutorialNarrator;
					var dialogParams = new NarratorController.Param();
					dialogParams.Type = NarratorController.NaratorType.UP_LEFT;
					dialogParams.Emotion = NarratorController.NaratorEmotion.NEUTRAL;
                    dialogParams.Text = Root.Instance.Text.GetText("STR_HERO_STORY_" + heroId.ToUpper());
					dialogParams.UseOkButton = true;
					dialogParams.CloseWindow = true;
					dialogParams.TapToContinue = true;
                    uiManager.OpenWindow(windowId, dialogParams, false, false, false);
				};
			}

			//arena цепляем к миссии, так быстрее перебрать все
			foreach (var episode in map.Episodes)
			{
				foreach (var arena in episode.Arenas)
				{
					var arenaCard = BaseCardContentLoader.CreateArenaCard(BaseCardContentLoader.LoadArenaCardPrefab());
					BaseCardContentLoader.FillArenaCard(arena.Id, arenaCard);
					// The foreach variable is captured per iteration, so each card opens its own
					// arena.
					arenaCard.SelectAction += (c) => Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.ArenaCardInfoWindow, new ArenaCardInfoWindowController.Params() {ArenaId = arena.Id, Description = Root.Instance.Text.GetText("STR_MAP_ARENA_UNLOCK_DESC", "name", TextUtils.GetArenaName(arena.Id))}, true, false, false);

					System.Collections.Generic.List<GameObject> cardList = null;

					// Arena cards join any hero card already listed under the same required
					// mission, so one mission can carry several cards.
					if (missionCards.ContainsKey(arena.MissionRequirement))
					{
						cardList = missionCards[arena.MissionRequirement];
					}
					else
					{
						cardList = new System.Collections.Generic.List<GameObject>();
						missionCards.Add(arena.MissionRequirement, cardList);
					}

					cardList.Add(arenaCard.gameObject);
				}
			}

			//проставляем карточки на миссии
			foreach (var pair in missionCards) 
			{
				if (!map.missions.ContainsKey(pair.Key))
					continue;

				//Если миссия выполнена, то не нужно показывать карточки
				if (Root.Instance.Session.User.Progress.CompletedMissions.ContainsKey(pair.Key))
					continue;

				var missionView = map.missions[pair.Key].view;
				// The grid is sized to the card count before the cards are added.
				Lib.Vis.Grid cardGrid = missionView.CardGrid();
				cardGrid.Rows = 1;
				cardGrid.Col = pair.Value.Count;
				cardGrid.Layout();

				for (int i = 0; i < pair.Value.Count; i++)
				{
					missionView.AddCard(pair.Value[i], map.mapCamera.mapCamera);
				}
			}
		}
	}
}
