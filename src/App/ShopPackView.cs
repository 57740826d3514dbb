/*
 * Layout for a pack tile: a title, a timer and a slot into which the offer prefab is parented.
 */
using UnityEngine;
using UnityEngine.UI;

using Lib.Ui.Comp;

using TMPro;

namespace App
{
	namespace Ui
	{
		public class ShopPackView : MonoBehaviour
		{
			public CButton BtnWhole;

			[SerializeField]
			private TextMeshProUGUI lblTitle;

			[SerializeField]
			private TextMeshProUGUI lblTimer;

			[SerializeField]
			private RectTransform contentParent;


			public void Init(string title)
			{
				SetTitle(title);
			}


			public void SetTitle(string title)
			{
				lblTitle.text = title;
			}

			public void SetTimer(string time)
			{
				lblTimer.text = time;
			}

			public void AddOffer(GameObject item)
			{
				RectTransform rt = item.GetComponent<RectTransform>();
				rt.SetParent(contentParent);
				rt.localScale = Vector3.one;
				rt.localPosition = Vector3.zero;

				// Zero offsets make the rect match its anchors, so with stretch anchors the offer
				// fills contentParent.
				rt.offsetMax = Vector2.zero;
				rt.offsetMin = Vector2.zero;
			}
		}
	}
}
