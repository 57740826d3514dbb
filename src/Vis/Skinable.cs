/*
 * Switches a hierarchy between alternate skin objects and their regular counterparts. Awake
 * gathers every descendant, inactive ones included, whose name ends with SkinSuffix, keys it by
 * its name without the suffix, and pairs it with a sibling of that base name. Apply activates one
 * set and appends "_disabled" to the names of the other, so a lookup by base name finds only the
 * active version.
 */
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

		private void Awake()
		{
			var transforms = gameObject.GetComponentsInChildren<Transform>(true);
			skinTransforms = new Dictionary<string, Transform>();
			originalTransforms = new Dictionary<string, Transform>();
			foreach (var skinTransform in transforms.ToList().Where(x => x.name.EndsWith(SkinSuffix))) //skin transforms
			{
				// Replace strips every occurrence of the suffix in the name, not only the trailing
				// one.
				skinTransforms.Add(skinTransform.name.Replace(SkinSuffix, string.Empty), skinTransform);
			}
			foreach (var skin in skinTransforms) //regular transforms
			{
				// Only direct children of the skin object's parent are searched, so the regular
				// object must be a sibling of its skin.
				var original = skin.Value.parent.FindChild(skin.Key);
				if (original != null)
				{
					originalTransforms.Add(original.name, original);
				}
			}
		}

		public void Apply(bool skinOn)
		{
			foreach (var entry in skinTransforms)
			{
				// An active skin object takes the base name, which its original gives up on the
				// lines below.
				entry.Value.name = skinOn ? entry.Key : entry.Key + "_disabled";
				entry.Value.gameObject.SetActive(skinOn);
			}

			foreach (var entry in originalTransforms)
			{
				entry.Value.name = skinOn ? entry.Key + "_disabled" : entry.Key;
				entry.Value.gameObject.SetActive(!skinOn);
			}
		}
	}
}
