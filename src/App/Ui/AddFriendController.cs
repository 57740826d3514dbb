/*
 * Drives the add-friend window. Editing the account id turns the input text black. The add button
 * first checks the entered id. If it is the user's own id, a red error shows and nothing else
 * happens. Otherwise the result label is cleared and the network loading indicator is shown. The
 * back button or back key closes the window.
 */
namespace App.Ui {
	
	using System;
	using UnityEngine;
	using UnityEngine.UI;
	
	using Lib.Ui;
	using Lib.Ui.Comp;
	using App.Net.Api;

	public class AddFriendController : WindowController {

		private AddFriendView addFriendView;

		protected override void Awake()
		{
		    base.Awake();

		    this.addFriendView = GetComponent<AddFriendView>();
		}

		public override void Init(object param) {

			//Window Initialize
			this.addFriendView.Initialze();

			//Events Subscription
			this.addFriendView.InputAccoundID.onValueChange.AddListener(delegate { 
				this.OnValueChanged();
			});
			this.addFriendView.BtnAddFriend.onClick.AddListener(delegate {
				this.SendRequestClick();
			});
			
			//QuitEvents
			this.addFriendView.BtnBack.BackKeyClick = true;
		    this.addFriendView.BtnBack.InjectUiContext(this.Context);
			this.addFriendView.BtnBack.onClick.AddListener(() => {
				this.Context.WindowManager.CloseWindow(this.Name);
			});

		}

		protected void OnValueChanged(){
			this.addFriendView.SetNameColor(Color.black);
		}

		protected virtual void SendRequestClick() {
			if (this.Validate()) {
				this.addFriendView.ShowResult(false, string.Empty);
				Root.Instance.UiManager.ShowNetActionLoading();
			}
		}

		//Vaildate values in window
		private bool Validate() {
			bool result = true;
			// The comparison is exact and case-sensitive, so only the user's id typed exactly as
			// stored is rejected.
			if (this.addFriendView.InputAccoundID.text.Equals(Context.User.Id)) {
				result = false;
				this.addFriendView.ShowResult(true, Context.TextManager.GetText("STR_CANNOT_FRIEND_YOURSELF"), result);
			}
			
			return result;
		}
	}
}
