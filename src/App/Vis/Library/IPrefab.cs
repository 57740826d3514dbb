/*
 * Gives a prefab a settable list of string tags.
 */
using System.Collections.Generic;

namespace App.Vis.Library
{
	public interface IPrefab
	{
		List<string> Tags { get; set; }
	}
}
