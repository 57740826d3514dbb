/*
 * Models one tutorial step: a start trigger, conditions that must all hold, start actions run
 * after a scheduled delay, and end triggers whose match runs the end actions. Started and Finished
 * record that progress.
 */
using System.Collections.Generic;
using App.Vis;
using Lib.Ui;
using UnityEngine;
using App.Map;
using App.Ui;
using App.Battle;

namespace App.Tut {
	public class Part {

		public List<Condition> Conditions;
		public Trigger StartTrigger;
		public List<Trigger> EndTriggers;
		public List<TAction> StartActions;
		public List<TAction> EndActions;

		public bool Started { get; set; }
		public bool Finished { get; set; }

		public string Id { get; private set; }

		public Part(string id) {
			Id = id;

			Conditions = new List<Condition> ();
			StartActions = new List<TAction> ();
			EndActions = new List<TAction> ();
			EndTriggers = new List<Trigger> ();
		}

		public bool CanStart(Trigger trigger) {
			return StartTrigger.IsEqual (trigger);
		}

		public bool CanEnd(Trigger trigger) {
			// With no end triggers, any trigger ends the part; otherwise one matching trigger is
			// enough.
			if (EndTriggers.Count == 0) {
				return true;
			}

			for (int i = 0; i < EndTriggers.Count; i++) {
				if(EndTriggers[i].IsEqual(trigger)) {
					return true;
				}
			}

			return false;
		}

		public bool ConditionsFulfilled() {
			return Conditions.Count == 0 ? true : Conditions.TrueForAll (x => x.IsFulfilled ());
		}

		/// <summary>
		/// Started only becomes true when the scheduled callback runs, so it stays false for the
		/// whole delay.
		/// </summary>
		public void PerformStartActions(float delay) {
			Root.Instance.FrameUpdater.Schedule (() => {
				_PerformStartActions ();
			}, delay);
		}

		public void PerformEndActions() {
			EndActions.ForEach (x => x.Perform ());
			Finished = true;
		}

		private void _PerformStartActions() {
			Started = true;
			StartActions.ForEach (x => x.Perform ());
		}
	}
}
