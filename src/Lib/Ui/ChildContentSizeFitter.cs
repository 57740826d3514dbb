/*
 * Every frame, in edit mode too, resizes this RectTransform to wrap the child's sizeDelta plus a
 * margin on each side, for each enabled axis.
 */
using UnityEngine;

namespace Lib.Ui
{
	[ExecuteInEditMode]
	public class ChildContentSizeFitter : MonoBehaviour
	{
		[SerializeField]
		private RectTransform child;
		[SerializeField]
		private bool horizontal;
		[SerializeField]
		private float horizontalOffset;
		[SerializeField]
		private bool vertical;
		[SerializeField]
		private float verticalOffset;

		private RectTransform rectTr;

		void Update()
		{
			Vector2 childSize = child.sizeDelta;
			Vector2 mySize = ((RectTransform)transform).sizeDelta;

			if(horizontal)
			{
				// The offset applies on both sides: a child 100 wide with an offset of 10 gives a
				// width of 120.
				mySize.x = childSize.x + (2f*horizontalOffset);
			}
			if(vertical)
			{
				mySize.y = childSize.y + (2f*verticalOffset);
			}
			((RectTransform)transform).sizeDelta = mySize;
		}
		
	}
}
