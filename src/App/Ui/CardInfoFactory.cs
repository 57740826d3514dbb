using UnityEngine;

namespace App.Ui
{
	public class CardInfoFactory : MonoBehaviour
	{
		[SerializeField]
		private GameObject perkItemPrefab;

		public PerkItemController CreatePerkItem (string id)
		{
			// The id is not used; every perk item comes from the same prefab.
			GameObject obj = Instantiate(perkItemPrefab);
			return obj.GetComponent<PerkItemController>();
		}
	}
}
