// Stand-in for the Infinario Unity SDK (Infinario.Infinario, Constants, Utils): keeps the commands it would send; sends nothing.
using System;
using System.Collections.Generic;
using Infinario.Commands;
using SdkStandIn;

namespace Infinario
{
	static class Constants
	{
		public const string ENDPOINT_TRACK = "track";
		public const string ENDPOINT_UPDATE = "update";
	}

	static class Utils
	{
		public static bool IsDoubleDefined(double value)
		{
			return !double.IsNaN(value) && !double.IsInfinity(value);
		}

		public static double GetCurrentTimestamp()
		{
			return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}
	}

	public class Infinario
	{
		static Infinario instance;

		string projectToken;
		Dictionary<string, object> customerIds = new Dictionary<string, object>();

		/// <summary>The commands in the order they were made, each {"name", "data"}; none leaves the device.</summary>
		public readonly List<Dictionary<string, object>> Commands = new List<Dictionary<string, object>>();

		public static Infinario GetInstance()
		{
			if (instance == null) instance = new Infinario();
			return instance;
		}

		public void Initialize(string projectToken)
		{
			SdkLog.Add("Infinario", "Initialize", projectToken);
			this.projectToken = projectToken;
		}

		public void Identify(string customerId)
		{
			SdkLog.Add("Infinario", "Identify", customerId);
			customerIds = new Dictionary<string, object> { { "registered", customerId } };
			Add(new UpdateCommand(null, projectToken, customerIds));
		}

		public void Track(string eventType, Dictionary<string, object> properties)
		{
			SdkLog.Add("Infinario", "Track", eventType);
			Add(new TrackCommand(eventType, properties, double.NaN, projectToken, customerIds));
		}

		public void TrackSessionStart(Dictionary<string, object> properties) { Track("session_start", properties); }

		public void TrackSessionEnd(Dictionary<string, object> properties) { Track("session_end", properties); }

		public void SessionStatus(bool paused) { SdkLog.Add("Infinario", "SessionStatus", paused); }

		void Add(Command command)
		{
			lock (Commands) Commands.Add((Dictionary<string, object>)command.Execute());
		}
	}
}
