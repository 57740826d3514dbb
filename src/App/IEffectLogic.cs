/*
 * Describes how battle effects run and report. Each Broadcast method has the same parameters as
 * one event, so the methods are the senders and the events are the listener side. The pairs are
 * Broadcast with OnEffectProgress, BroadcastUnitCast with OnUnitCast, and so on. IEffectLogic is
 * the per-effect behaviour, updated with a run context and entity and asked whether it has
 * finished.
 */
using System.Collections.Generic;
using Lib.ECS;
using App.Battle.Components;

namespace App		{
namespace	Battle	{
namespace	Processors	{

	public interface	IEffectEventForwarder
	{
		event System.Action<int, int, EffectStats, EffectProgressComponentList.EffectProgress > OnEffectProgress;
		event System.Action<string, int, int> OnUnitCast;
		event System.Action<string, int, List<int>> OnUnitAoECast;
		event System.Action<int, float, EffectStats> OnEffectMovement;
		event System.Action<int, int, EffectStats> OnEffectEnded;

		void Broadcast(int source, int target, EffectStats stats, EffectProgressComponentList.EffectProgress progress);
		void BroadcastUnitCast(string castEffect, int source, int target);
		void BroadcastUnitAoECast(string castEffect, int source, List<int> targets);
		void BroadcastEffectMovement(int entity, float pos, EffectStats stats);
		void BroadcastEffectEnd(int source, int target, EffectStats stats);
	}
	public interface IEffectLogic
	{
		void Update(IRunContext context, int entity);

		bool IsFinished(IRunContext context, int entity);
	}
}
}
}
