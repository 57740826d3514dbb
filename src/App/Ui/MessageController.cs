/*
 * A simple message box. Init passes the title, message and font to the view, and wires OK to run
 * the optional confirm callback and then close the window, closing immediately only when
 * CloseImmediately is set. With null params the view is left unchanged and OK just closes the
 * window normally.
 */
using Lib.Ui;
using System;

namespace App.Ui {
	public class MessageController : WindowController {
		private MessageView messageView;

		protected override void Awake() {
			base.Awake();

			messageView = View as MessageView;
		}

		public override void Init (Object param) {
			MessageParams msgParams = param as MessageParams;

			if (msgParams != null) {
				messageView.Initialize (msgParams.Title, msgParams.Message, msgParams.FontType);
			}
	
			messageView.BtnOK.onClick.AddListener (() => {
				if (msgParams != null && msgParams.OnConfirmClick != null) {
					msgParams.OnConfirmClick ();
				}

				Context.WindowManager.CloseWindow (Name, msgParams != null && msgParams.CloseImmediately);
			});
		}

		public class MessageParams {
			public string Title;
			public string Message;
			public Action OnConfirmClick;
			public bool CloseImmediately;
			public FontType FontType;
		}

		public enum FontType {
				NORMAL = 0,
				SMALL,
				LATO
		}
	}
}
