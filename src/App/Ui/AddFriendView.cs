/*
 * Shows the add-friend input field and a result label whose color, shadow and text follow the
 * outcome passed in.
 */
namespace App.Ui {
	using UnityEngine;
	
	using Lib.Ui;
	using Lib.Ui.Comp;
	using UnityEngine.UI;

    public class AddFriendView : Window {
		public CButton BtnAddFriend;
		public CButton BtnBack;
		
		public InputField InputAccoundID;

		[SerializeField] Text lblResult;
		
		public void Initialze() {
			var phablockColor = InputAccoundID.placeholder.color;
			// The placeholder is drawn at half opacity, and Initialze then clears the result
			// label.
			phablockColor.a = 0.5f;
			InputAccoundID.placeholder.color = phablockColor;
			
			ShowResult(false, string.Empty);
		}
		
		/// <summary>
		/// With state false the label text is emptied, but colors still follow success: red without
		/// shadow on failure, black with shadow otherwise, and the input text takes the same color.
		/// </summary>
		public void ShowResult(bool state, string text = "", bool success = true) {
			lblResult.GetComponent<Shadow>().enabled = success;
			var color = success ? Color.black : Color.red;
			lblResult.color = color;
			SetNameColor(color);
			lblResult.text = state ? text : string.Empty;
		}



		public void SetNameColor(Color newColor) {
			var new_color = InputAccoundID.textComponent.color;
			new_color = newColor;
			InputAccoundID.textComponent.color = new_color;
		}
		 
    }
}
