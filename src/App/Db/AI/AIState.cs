namespace App.Db.AI
{
	using System.Collections.Generic;
	using Lib;
	using Newtonsoft.Json;
	using UnityEngine;

	/// <summary>
	/// Editor node for one state of a scripted AI pattern; members marked JsonIgnore are layout
	/// data and are rebuilt after loading rather than saved.
	/// </summary>
	public class AIState
	{
		public AIState()
		{
			// Triggers starts expanded and Minions collapsed; these entries are JsonIgnore, so a
			// loaded state gets these defaults again.
			this.Foldouts[ "Triggers"] = true;
			this.Foldouts[ "Minions"] = false;
			this.Transitions = new List<ScriptedAITransition>();
		}

		public int Id { get; set; }
		public string Name { get; set; }

		/// <summary>
		/// Rect is not serialized; Position holds the saved place, and CreateRect turns it back
		/// into a Rect.
		/// </summary>
		[JsonIgnore]
		public Rect Rect;
		/// <summary>
		/// Stored as LightVector2 so the saved JSON holds only x and y, not the extra computed
		/// members of a Unity Vector2.
		/// </summary>
		public LightVector2 Position { get; set; }

		public float Pressure { get; set; }

		/// <summary>
		/// Ever evolving guide to what is being spawned and when.
		/// </summary>
		public int[] Ratios { get; set; }

		/// <summary>
		/// Should the minion spawn immediately when spawn or wait for existing to die out.
		/// </summary>
		public bool[] ImmediateSpawns { get; set; }


		public List<ScriptedAITransition> Transitions { get; set; }

		[JsonIgnore]
		public Dictionary<string,bool> Foldouts = new Dictionary<string, bool>();

		[JsonIgnore]
		public float Height;
	}

	/// <summary>
	/// Plain x/y pair for JSON; UnityVector is JsonIgnore and builds a new Vector2 on each read.
	/// </summary>
	public class LightVector2
	{
		public LightVector2()
		{
			this.x = 0;
			this.y = 0;
		}
		
		public LightVector2(Vector2 v)
		{
			this.x = v.x;
			this.y = v.y;
		}
		
		public float x { get; set; }
		public float y{ get; set; }
		
		[JsonIgnore]
		public Vector2 UnityVector => new Vector2(this.x, this.y);
	}
}
