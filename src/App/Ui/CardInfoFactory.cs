/*
 * Instantiates the serialized perk item prefab and returns its PerkItemController component.
 */
using UnityEngine;

namespace App.Ui
{
	public class CardInfoFactory : MonoBehaviour
	{
		[SerializeField]
		private GameObject perkItemPrefab;

		public PerkItemController CreatePerkItem (string id)
		{
			return Instantiate(perkItemPrefab).GetComponent<PerkItemController>();
		}
	}
}
