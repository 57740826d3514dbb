/*
 * Lists asset bundles by name, each with the names of the bundles it depends on.
 */
using System.Collections.Generic;

namespace Lib.Res.Ab
{
	public class ManifestContent
	{
		public class Info
		{
			public string Name;
			public List<string> Dependencies = new List<string>();
		}

		public List<Info> Infos = new List<Info>();
	}
}
