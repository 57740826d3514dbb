/*
 * Declares aura kinds, combat sides, unit types, and the contract a visual unit exposes for id,
 * position, health, team and animation state. Side and type enums carry explicit values, so their
 * integer form stays fixed.
 */
using Lib.ECS;
using App.Db;
using App.Battle.Skills;

namespace App			{
namespace		Battle	{
namespace		Components
{
	public enum AuraTypes
	{
		None,
		FireAura,
		HealingAura,
		CustomPulsingAura,		// pulsing aura with callback on pulse
		StatusAura,
	}

	public enum CombatSide
	{
		Player	= 0,
		Enemy	= 1,
		Neutral	= 2,
	}

	public enum UnitTypes
	{
		Fighter = 0,
		Ranger = 1,
		Tank = 2,
		Wildcard = 3,
		Spell = 4,
	}
	
	public interface IVisualUnit
	{
		int Id { get; set; }
		float Position { get; set; }
		int Health { get; set; }
		int MaxHealth { get; set; }
		void SetTeam(CombatSide side);
		void SetAnimationState(AnimationStates state);
	}
}
}
}
