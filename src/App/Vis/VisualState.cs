/*
 * Animator state behaviour that forwards Unity's state enter and exit callbacks, passing itself
 * and the state info, to assignable actions. Its Name is the key that the visual handler compares
 * with StateEffect entries.
 */
using UnityEngine;
using System;

namespace App.Vis
{
	public class VisualState : StateMachineBehaviour
	{
		public string Name;
	
		public Action<VisualState, AnimatorStateInfo> StateEnterAction;
		public Action<VisualState, AnimatorStateInfo> StateExitAction;

		/// <summary>
		/// Unassigned actions are skipped, so the state does nothing until they are set.
		/// </summary>
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (StateEnterAction != null)
			{
				StateEnterAction(this, stateInfo);
			}
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (StateExitAction != null)
			{
				StateExitAction(this, stateInfo);
			}
		}
	}
}
