using System;
using System.Collections.Generic;
using Lib.Deeplink;

namespace App.DeepLink
{
	/// <summary>
	/// Runs the command registered under a link's base (the part before '?'), with the link's query
	/// parameters; a link with no command is left alone.
	/// </summary>
	public class AppDeepLinker : IAppDeepLink
	{
		private readonly Dictionary<string, ILinkCommand> commands = new Dictionary<string, ILinkCommand>();

		public void AddCommand(string baseUri, ILinkCommand command)
		{
			commands[baseUri.ToLower()] = command;
		}

		public bool LinkTo(string uri)
		{
			ILinkCommand command;
			if (string.IsNullOrEmpty(uri) || !commands.TryGetValue(uri.Split('?')[0].ToLower(), out command))
			{
				return false;
			}
			command.Execute(GetUriParams(new Uri(uri)));
			return true;
		}

		/// <summary>
		/// The query of the uri as names and values, kept escaped as they stand in the link (commands
		/// unescape what they read); a name without '=' gets an empty value.
		/// </summary>
		public static Dictionary<string, string> GetUriParams(Uri uri)
		{
			var result = new Dictionary<string, string>();
			foreach (var pair in uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var parts = pair.Split(new[] { '=' }, 2);
				result[parts[0]] = parts.Length > 1 ? parts[1] : string.Empty;
			}
			return result;
		}
	}
}
