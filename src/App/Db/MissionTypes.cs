namespace App.Db {
	/// <summary>
	/// Kind of a mission, read from its Type in the game data (Normal when absent or unknown).
	/// </summary>
	public enum MissionTypes {
		Normal,
		Boss,
		MinorBoss,
		MapMain,
		MapPvp,
		MapCamp
	}
}
