/*
 * A window holding the title, the four description labels and the login and back buttons, which
 * FacebookLoginController fills and wires. Init does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using App.Net.Api;
using Lib.Ui;

namespace App.Ui
{
	public class FacebookLoginView : Window 
	{
		[SerializeField]
		public Text lblTitle;
		[SerializeField]
		public Text lblDesc1;
		[SerializeField]
		public Text lblDesc2;
		[SerializeField]
		public Text lblDesc3;
		[SerializeField]
		public Text lblDesc4;
		public Lib.Ui.Comp.CButton BtnLogin;
		public Lib.Ui.Comp.CButton BtnBack;

		public void Init()
		{
		}
	}
}
