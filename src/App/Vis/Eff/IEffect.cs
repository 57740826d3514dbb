/*
 * A visual effect tied to a manager, an id and an owner GameObject, controlled through Run,
 * Update, IsRunning and Stop.
 */
using UnityEngine;

namespace App.Vis.Eff
{
	public interface IEffect {

		IEffectManager EffectManager { get; set; }

		string Name { get; }
		string Id { get; set; }
		GameObject Owner { get; set; }

		void Update ();
		bool IsRunning ();
		void Run ();
		bool Stop ();

		GameObject Go ();
	}
}
