using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Starts the game as the Player does (its first scene, settings pointed at a game server stand-in in this process) and runs frames.</summary>
	public static class GameRun
	{
		static GameServer.Server server;

		public static GameServer.Server Server
		{
			get
			{
				if (server == null)
				{
					var root = Player.Host.FindRoot();
					server = new GameServer.Server(0, Path.Combine(root, "stubs", "GameServer", "NewPlayer.json"), Path.Combine(root, "Resources", "Data", "gamedb.txt"));
				}
				return server;
			}
		}

		/// <summary>Starts the next boot on a new server stand-in holding no players yet, so an arena opponent is the stand-in's bot rather than another test's player.</summary>
		public static void NewServer()
		{
			if (server != null) server.Dispose();
			server = null;
		}

		/// <summary>A fresh install booting: new player files (past the shipped tutorial on this device, but for the given parts, unless the server makes new users before it), the first scene, frames until the boot sequence has finished.</summary>
		public static App.Root Boot(params string[] tutorialPartsToRun)
		{
			Engine.Reset();
			App.Root.BootFinished = false;
			App.Root.IsQuitting = false; // a fresh start, also after a test that quit the app
			Debug.Output = System.Environment.GetEnvironmentVariable("GAME_TEST_LOG") == null ? null : System.Console.Out;
			var data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Player.Host.Configure(Player.Host.FindRoot(), Server.Url, data);
			if (!Server.NewUsersBeforeTutorial) // a player who went through the shipped tutorial on this device
			{
				foreach (var step in Server.GameData["TutorialFlow"])
					if (Array.IndexOf(tutorialPartsToRun, (string)step["Id"]) < 0) PlayerPrefs.SetInt((string)step["Id"], 1);
				PlayerPrefs.Save();
			}
			Player.Host.Start(Player.Host.Scenes[0]);
			Assert.True(Run(() => App.Root.BootFinished), "the boot sequence did not finish");
			return App.Root.instance;
		}

		/// <summary>Runs frames (waiting for answers on their way) until the condition holds (asked once a frame: it may tap); false after 3000 frames.</summary>
		public static bool Run(Func<bool> condition)
		{
			for (int i = 0; ; i++)
			{
				if (condition()) return true;
				if (i == 3000) return false;
				while (WWW.InFlight > 0) System.Threading.Thread.Sleep(2);
				Engine.RunFrame();
			}
		}
	}
}
