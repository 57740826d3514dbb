/*
 * A window exposing the friends scroll view, the back, OK and invite buttons and the no-friends
 * label to FacebookFriendsController. Init does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;

namespace App.Ui
{
	public class FacebookFriendsView : Window 
	{
		public UiScrollView FriendsScrollView;
		public Lib.Ui.Comp.CButton BtnBack;
		public Lib.Ui.Comp.CButton BtnOk;
		public Lib.Ui.Comp.CButton BtnInvite;
		[SerializeField]
		public Text LblNoFriends;

		public void Init()
		{
		}
	}
}
