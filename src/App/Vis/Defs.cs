/*
 * Holds shared string keys for battle visuals: mission ids, point-of-interest names looked up on
 * units, animator trigger names, effect names, animation event names and customizable appearance
 * parts.
 */
using System.Collections.Generic;
using Core;

namespace App.Vis
{
	public static class Defs
	{
		/// <summary>
		/// Every field here is static but neither const nor readonly, so any code can replace a
		/// value or, for this list, add and remove ids, and all readers see the change.
		/// </summary>
		public static System.Collections.Generic.List<string> LessUnitsMissionIds = new System.Collections.Generic.List<string>
			{
				"ep00_main01",
				"ep00_main02",
				"ep00_main03",
				"ep00_main04",
				"ep00_main05"
			};
		/// <summary>
		/// Names passed to a unit's Poi lookup; Center matches the literal center used by the
		/// destroy cut scene, and DropItem falls back to StatusIcon.
		/// </summary>
		public static class Poi
		{
			public static string Attack = "attack";

			public static string AttackEnd = "attackEnd";

			public static string Pivot = "pivot";

			public static string Impact = "impact";

			public static string Center = "center";

			public static string TopCenter = "topCenter";

			public static string StatusIcon = "statusIcon";

			public static string SfxVisual = "SfxVisual";

			public static string Bar = "bar";

			public static string Head = "Unit-Head";
		}

		public static class Triggers
		{
			public static string Attack = "Attack";

			public static string Idle = "Idle";

			public static string Move = "Move";

			public static string Daze = "Daze";

			public static string Die = "Die";

			public static string Summon = "Summon";

			public static string Cast = "Cast";
		}

		public static class Eff
		{
			public static string Impact = "Impact";

			public static string Splash = "Splash";

			public static string Flash = "Flash";

			public static string Die = "Die";

			public static string Hex = "Hex";

			public static string Transparency = "Transparency";

			public static string Summon = "Summon";

			public static string StaffAbility = "StaffAbility";

			public static string Attack = "Attack";

			public static string Cast = "Cast";

			public static string AbilityComplex = "AbilityComplex";

			public static string AnimState = "AnimState";

			public static string Status = "Status";

			public static string UnitCast = "UnitCast";

			public static string WorldPosition = "WorldPosition";
		}

		public static class AnimEvents
		{
			public static string StartEffect = "StartEffect";

			public static string StopEffect = "StopEffect";
		}

		public static class CustomVisual
		{
			public static string Eyes = "Eyes";

			public static string Hair = "Hair";
		}
	}
}
