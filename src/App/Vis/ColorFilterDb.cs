/*
 * Serialized store of named Vector3 colour modifiers plus a filter material and an original
 * material; it has no behaviour of its own.
 */
using System.Collections.Generic;
using Core;
using UnityEngine;

namespace App.Vis
{
	public class ColorFilterDb : MonoBehaviourGod
	{
		[System.Serializable]
		public class Filter
		{
			public string	Name;
			public Vector3	ColorMod;
		}

		public List<Filter>	Filters;
		public Material		filterMaterial;

		public Material		originalMaterial;
	}
}
