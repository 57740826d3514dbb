/*
 * Keeps a name, and CheckGameObjects runs a scene lookup by name for each given GameObject name,
 * returning the same instance so calls chain.
 */
using UnityEngine;

namespace Map
{
	public class ViewStructureChecker
	{
		private string name;

		public ViewStructureChecker(string name)
		{
			this.name = name;
		}

		public ViewStructureChecker CheckGameObjects(params string[] requiredGos)
		{
			foreach (string goName in requiredGos)
			{
				GameObject go = GameObject.Find(goName);
			}
			return this;
		}
	}
}
