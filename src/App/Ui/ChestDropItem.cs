/*
 * One entry in the chest drops list: Init shows the card count and binds the button, and each
 * click creates a fresh detail popup from the prefab and opens it at detailContainer with the same
 * data.
 */
using Lib.Ui;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui.Comp;

namespace App.Ui
{
	public class ChestDropItem : MonoBehaviour
	{
		[SerializeField]
		private Transform detailContainer;
		[SerializeField]
		private GameObject detailPrefab;
		[SerializeField]
		private TextMeshProUGUI cardCounter;
		[SerializeField]
		private CButton actionButton;

		private ChestDropData data;

		public void Init(ChestDropData data)
		{
			this.data = data;
			cardCounter.text = "X " + data.CardCount;
			actionButton.onClick.RemoveAllListeners();
			actionButton.onClick.AddListener( OnClick );
		}

		private void ShowDetail()
		{
			ChestDropDetailItem chestDetailDrop = Instantiate( detailPrefab ).GetComponent<ChestDropDetailItem>();
			chestDetailDrop.Open( data, detailContainer );
		}

		// -----------------behavior-----------------------

		private void OnClick()
		{
			ShowDetail();
		}

	}
}
