using Xunit;

namespace Game.Tests
{
	/// <summary>The tutorial as Root joins it: a new user's first boot starts FlowV2 rather than the Map.</summary>
	public class TutorialTests
	{
		[Fact]
		public void NewUsersFirstBootStartsTheTutorialMissionInsteadOfTheMap()
		{
			var root = GameRun.Boot();
			var flow = root.UiManager.Tutorial.FlowV2;
			flow.FlowMissions.Add("ep01_main01"); // the game data's first mission stands for a Tutorial-episode one
			Assert.True(flow.CanStartNextTutMission());
			Assert.True(GameRun.Run(() => root.UiManager.CurrentScene() == "Game"), "scene: " + root.UiManager.CurrentScene());
		}
	}
}
