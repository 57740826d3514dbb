/*
 * A quest list row that toggles its lock, fight button, chest claim button, glow, checkmark and
 * counter. Awake starts every row locked, with the fight and claim buttons and the claimed label
 * hidden. SetState then shows the parts for Claimed, ForClaim or Running. ClaimChestBtn is
 * optional, so each use checks it for null.
 */
using System;
using UnityEngine;
using App.Usr.Data;
using Lib.Ui.Comp;
using App.Usr;
using UnityEngine.UI;
using App.Db;

namespace App.Ui
{
	public class QuestItem : MonoBehaviour
	{
		public CButton FightBtn;
		public CButton ClaimChestBtn;
		public GameObject LockGo;
		public GameObject ChestGlowGo;
		public GameObject CounterPanel;
		public Text CounterProgressTxt;
		public Text CounterMaxTxt;
		public Text ClaimedTxt;
		public Image CheckerImg;
		public Image ChestImg;
		public string Id;

		private void Awake ()
		{
			LockGo.SetActive (true);
			FightBtn.gameObject.SetActive (false);
			if (ClaimChestBtn != null)
				ClaimChestBtn.gameObject.SetActive (false);
			ClaimedTxt.enabled = false;
		}

		public void SetState (State state)
		{
			switch (state) {
			case State.Claimed:
				CheckerImg.enabled = true;
				ClaimedTxt.enabled = true;
				ChestGlowGo.SetActive (false);
				// Claimed and ForClaim clear the lock. Running leaves the lock and the fight
				// button as they were, so ShowFightBtn controls them.
				LockGo.SetActive (false);
				CounterPanel.SetActive (false);
				if (ClaimChestBtn != null)
					ClaimChestBtn.gameObject.SetActive (false);
				break;
			case State.ForClaim:
				CheckerImg.enabled = false;
				ChestGlowGo.SetActive (true);
				LockGo.SetActive (false);
				if (ClaimChestBtn != null)
					ClaimChestBtn.gameObject.SetActive (true);
				FightBtn.gameObject.SetActive (false);
				break;
			case State.Running:
				CheckerImg.enabled = false;
				ChestGlowGo.SetActive (false);
				if (ClaimChestBtn != null)
					ClaimChestBtn.gameObject.SetActive (false);
				break;
			}
		}

		public void  ShowFightBtn (bool show)
		{
			FightBtn.gameObject.SetActive (show);
		}

		public void SetCounter (int progress, int max)
		{
			// Shows the values as given, without clamping progress to max.
			CounterProgressTxt.text = progress.ToString ();
			CounterMaxTxt.text = max.ToString ();
		}

		public enum Type
		{
			Easy,
			Normal,
			Hard
		}

		public enum State
		{
			Claimed,
			ForClaim,
			Running
		}

	}

}
