/*
 * Popup showing a drop's card count next to a container. Open parents it there, aligns its pivot
 * child onto the container and gives it a canvas on the UI2 sorting layer. Update destroys it on
 * the next left mouse press anywhere.
 */
using Lib.Ui;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
	public class ChestDropDetailItem : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI coinsCounter;
		[SerializeField]
		private TextMeshProUGUI cardCounter;
		[SerializeField]
		private Transform pivot;

		private ChestDropData data;

		public void Open( ChestDropData data, Transform container )
		{
			this.data = data;
			SetPosition( container );
			PlaceToTopLayer();
			SetTotalCardsCount( data );
		}


		private void Update()
		{
			if ( Input.GetMouseButtonDown( 0 ) )
			{
				Close();
			}
		}

		private void SetTotalCardsCount( ChestDropData data )
		{
			cardCounter.text = "X " + data.CardCount;
		}

		private void SetPosition( Transform containerTransform )
		{
			transform.SetParent( containerTransform );
			transform.localScale = Vector3.one;
			// Shifts by the pivot's offset from this object, so the pivot child ends up exactly at
			// the container's position.
			transform.position = containerTransform.position + transform.position - pivot.transform.position;
		}
				
		private void PlaceToTopLayer()
		{
			Canvas canvas = gameObject.AddComponent<Canvas>();
			canvas.overrideSorting = true;
			canvas.sortingLayerName = "UI2";
		}

		//-----------------behavior-----------------------
		
		private void Close()
		{
			Destroy( gameObject );
		}

	}
}
