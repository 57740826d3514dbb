using App.Db;
using Xunit;

namespace Game.Tests
{
	/// <summary>Loading the bundled game data (Resources/Data/gamedb) into the definitions the game reads.</summary>
	public class GameDataTests
	{
		[Fact]
		public void BundledDataCarriesMapProgressAndLeagueRewards()
		{
			IData data = new JSONDataFactory { Id = "test" }.Create();

			Assert.Equal("Region1", data.MapProgress[0][0].MapId);
			Assert.Equal("M1_03", data.MapLeagueRewards[0].LastMission);
		}

		[Fact]
		public void SpeedTextIsTheLabelWhoseRangeHoldsTheSpeed()
		{
			var data = (Data)new JSONDataFactory { Id = "test" }.Create();
			data.SpeedTextLabels["Movement"] = new System.Collections.Generic.List<SpeedTextLabel> {
				new SpeedTextLabel { Min = 0, Max = 1, Text = "STR_SLOW" },
				new SpeedTextLabel { Min = 2, Max = 3, Text = "STR_FAST" }
			};

			Assert.Equal("STR_FAST", data.Utils.GetUnitSpeedText("Movement", 2.5f));
			Assert.Equal(string.Empty, data.Utils.GetUnitSpeedText("Movement", 1.5f));
			Assert.Equal(string.Empty, data.Utils.GetUnitSpeedText("Attack", 1f));
		}
	}
}
