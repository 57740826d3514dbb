/*
 * Holds the invite and find buttons and a title label for FriendInviteFindItemController. Init
 * does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;

namespace App.Ui
{
	public class FriendInviteFindItemView : MonoBehaviour
	{
		public Lib.Ui.Comp.CButton BtnInvite;
		public Lib.Ui.Comp.CButton BtnFind;
		
		[SerializeField]
		private Text lblTitle;
		
		public void Init()
		{
		}
	}
}
