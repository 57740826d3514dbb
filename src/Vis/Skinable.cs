using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Vis
{
	public class Skinable : MonoBehaviour
	{
		public string SkinSuffix;

		private Dictionary<string, Transform> skinTransforms;

		private Dictionary<string, Transform> originalTransforms;

		/// <summary>
		/// Children whose names end with SkinSuffix are skin variants. The sibling that has the
		/// same name without the suffix is the original they replace.
		/// </summary>
		private void Awake()
		{
			var trans = gameObject.GetComponentsInChildren<Transform>(true);
			skinTransforms = new Dictionary<string, Transform>();
			originalTransforms = new Dictionary<string, Transform>();
			foreach (var tran in trans.ToList().Where(x => x.name.EndsWith(SkinSuffix))) //skin transforms
			{
				// Two skin children with the same base name make Add throw.
				skinTransforms.Add(tran.name.Replace(SkinSuffix, string.Empty), tran);
			}
			foreach (var tran in skinTransforms) //regular transforms
			{
				var original = tran.Value.parent.FindChild(tran.Key);
				if (original != null)
				{
					originalTransforms.Add(original.name, original);
				}
			}
		}

		/// <summary>
		/// The swapped-in object takes the plain name, so lookups by name find whichever variant is
		/// active.
		/// </summary>
		public void Apply(bool skinOn)
		{
			foreach (var trans in skinTransforms)
			{
				trans.Value.name = skinOn ? trans.Key : trans.Key + "_disabled";
				trans.Value.gameObject.SetActive(skinOn);
			}

			foreach (var trans in originalTransforms)
			{
				trans.Value.name = skinOn ? trans.Key + "_disabled" : trans.Key;
				trans.Value.gameObject.SetActive(!skinOn);
			}
		}
	}
}
