using App.Vis;
using Lib.Ui;
using Lib.Ui.Comp;
using TMPro;

namespace App.Ui
{
	public class ChapterLockedController : WindowController
	{
		/// <summary>
		/// param must be a boxed int holding the league index, or the cast throws. If no definition
		/// is found, the hint gets an empty league name.
		/// </summary>
		public override void Init(object param)
		{
			var view = View as ChapterLockedView;

			int leagueIdx = (int)param;
			var leaggueDef = ArenaUtils.GetLeagueDefinition("arena", leagueIdx);

			string leagueName = string.Empty;
			if (leaggueDef != null)
			{
				leagueName = Context.TextManager.GetText(leaggueDef.LeagueName);
			}

			view.LblHint.text = Context.TextManager.GetText("STR_CHAPTER_LOCKED", "leagueName", leagueName);

			// Closes this window first, then switches the main frame to the "CRArena" button.
			view.BtnOpenArena.onClick.AddListener(() =>
			{
				Close();
				var mainFrame = Root.Instance.UiManager.GetController<MainFrameController>();
				mainFrame.SetButtonActive("CRArena");
			});

			// Also lets the device back key trigger this button, which closes the window.
			view.BtnBack.BackKeyClick = true;
			view.BtnBack.InjectUiContext(Context);
			view.BtnBack.onClick.AddListener(Close);
		}

		private void Close()
		{
			Context.WindowManager.CloseWindow(Name);
		}
	}

	public class ChapterLockedView : Window
	{
		public CButton BtnBack;
		public CButton BtnOpenArena;
		public TextMeshProUGUI LblHint;
	}
}
