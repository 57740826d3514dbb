using System;
using App.Db;
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
	/// <summary>
	/// Asks a yes/no question ("QuestionWindow", "NotEnoughResourcesWindow"). On confirm it first
	/// does what the question's ID buys (stamina refill, coins), then runs OnConfirm from its answer.
	/// </summary>
	public class QuestionController : WindowController
	{
		public class QuestionParams
		{
			public QuestionDefs.QuestionID ID;
			public string LblQuestion;
			public Action OnConfirm;
			public Action OnCancel;
			public Cost CostParam;
			public string Sparam1;
		}

		[SerializeField]
		private Text lblQuestion;

		[SerializeField]
		private CButton btnConfirm;

		[SerializeField]
		private CButton btnCancel;

		private QuestionParams qParams;

		public override void Init( object param )
		{
			qParams = param as QuestionParams;
			lblQuestion.text = qParams.LblQuestion;
			btnConfirm.onClick.AddListener( OnConfirm );
			btnCancel.BackKeyClick = true;
			btnCancel.InjectUiContext( Context );
			btnCancel.onClick.AddListener( OnCancel );
		}

		private void OnConfirm()
		{
			Close();
			if( qParams.ID == QuestionDefs.QuestionID.Q_REFILL_STAMINA )
			{
				if( !Context.User.CanPay( qParams.CostParam ) )
				{
					UiMessageBox.OpenNotEnoughResources( qParams.CostParam );
					return;
				}
				Root.Instance.UiManager.ShowNetActionLoading();
				Context.User.Actions.RefillStamina( res => OnBought() );
			}
			else if( qParams.ID == QuestionDefs.QuestionID.Q_SHOP_BUY_COINS )
			{
				Root.Instance.UiManager.ShowNetActionLoading();
				Context.User.Actions.BuyCoins( int.Parse( qParams.Sparam1 ), res => OnBought() );
			}
			else if( qParams.OnConfirm != null )
			{
				qParams.OnConfirm();
			}
		}

		// The caller's OnConfirm runs from the answer, once what was bought is in the profile.
		private void OnBought()
		{
			Root.Instance.UiManager.HideNetActionLoading();
			if( qParams.OnConfirm != null )
			{
				qParams.OnConfirm();
			}
		}

		private void OnCancel()
		{
			Close();
			if( qParams.OnCancel != null )
			{
				qParams.OnCancel();
			}
		}
	}
}
