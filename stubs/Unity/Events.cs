// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent and UnityAction).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	public abstract class UnityEventBase
	{
		/// <summary>A call set in the editor (in a prefab): a method without arguments of a component, run on Invoke before the listeners added in code.</summary>
		[Serializable] public class PersistentCall { public Component target; public string method; }
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();
		public abstract void RemoveAllListeners();
		/// <summary>
		/// Persistent calls here reach only methods without parameters and never pass the event's
		/// argument, unlike Unity, which can also call methods that take one argument.
		/// </summary>
		protected void InvokePersistent()
		{
			foreach (var p in persistentCalls)
				if (p.target != null) p.target.GetType().GetMethod(p.method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(p.target, null);
		}
	}
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public override void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { InvokePersistent(); foreach (var c in calls.ToArray()) c(); }
	}
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
		public override void RemoveAllListeners() { calls.Clear(); }
		public void Invoke(T0 arg0) { InvokePersistent(); foreach (var c in calls.ToArray()) c(arg0); }
	}
	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		readonly List<UnityAction<T0, T1>> calls = new List<UnityAction<T0, T1>>();
		public void AddListener(UnityAction<T0, T1> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { calls.Remove(call); }
		public override void RemoveAllListeners() { calls.Clear(); }
		public void Invoke(T0 arg0, T1 arg1) { InvokePersistent(); foreach (var c in calls.ToArray()) c(arg0, arg1); }
	}
}
