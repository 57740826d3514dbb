/*
 * Component that holds two assignable materials and adds no behaviour.
 */
using Core;
using UnityEngine;

namespace App.Vis
{
	public class VisualMaterials : MonoBehaviourGod
	{
		public Material NormalMat;
		public Material GachaMat;
	}
}
