/*
 * Declares the shared vocabulary of the battle layer. It holds the unit status, processor tag,
 * intro and charge mode enums and the immunity constants. It also holds the interfaces through
 * which battle code creates entities, feeds the UI, queries unit positions and applies statuses.
 * Entities are passed as int ids and positions as a single float, so placement is along one axis.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lib.ECS;
using App.Battle.Components;
using App.Battle.Processors;
using App.Battle.Skills;

namespace App			{
namespace		Battle	{

	public enum UnitStatuses
	{
		None = 0,
		Slow,
		Fear,
		Berserk,
		Dazed,
		Haste,
		Invulnerable,
		Poison,
		Chicken,
		Unstoppable,
		Zombie,
		MindControl,
		Stealth,
	}

	/// <summary>
	/// Marked as flags with power-of-two values, so one group can carry Default and RemoveAtEnd at
	/// once through bitwise OR, giving the value 3.
	/// </summary>
	[Flags]
	public enum			ProcessorGroupTag {
		Default		= 1 << 0,
		RemoveAtEnd	= 1 << 1,
	}

	public enum			IntroTypes
	{
		None 		= 0,
		Default,
	}

	public enum			ChargeModes
	{
		Default 	= 0,
		Mixed,
		KillBased,
	}

	/// <summary>
	/// Various params for Default Unstopable skill
	/// </summary>
	public static class	UnstopableParams
	{
		public const float	SlowImmunity	= 0.0f;
		public const float	KnockbackImmunity = 0.5f;
		public const float	StunImmunity	= 1.0f;
	}

	public interface	IEntityFactory
	{
		int	CreateEntity				();
		int	CreateUnitButton			(UnitStats stats, int owner);
		int	CreateUnit					(int summoningEntity, UnitStats unitStats);
		int CreateBuilderUnit			(int summoningEntity, UnitStats product);

		/// <summary>
		/// Takes an explicit position, whereas CreateUnit takes only the summoning entity and
		/// stats.
		/// </summary>
		int	SpawnUnitAt					(int owner, UnitStats unitStats, float pos);
		/// <summary>
		/// Returns a list of entity ids. UpdateFriendUnit takes such an id together with owner,
		/// stats, a position and a pause in milliseconds.
		/// </summary>
		List<int> ReserveFriendUnits	(int count);
		int UpdateFriendUnit			(int entity, int owner, UnitStats unitStats, float position, int pauseMs);

		int CreateProjectile			(int source, int target);
		/// <summary>
		/// The two CreateEffect overloads differ in anchoring: this one between source and target
		/// entities, the next at a side and float position with no target entity.
		/// </summary>
		int	CreateEffect				(int source, int target, EffectStats effectStats);
		int	CreateEffect				(CombatSide side, float pos, EffectStats effectStats);
		int CreateCharacter				(CharacterStats stats, float position, CombatSide side);
		int CreateChargeButton			(CharacterStats stats, int side);
	}
	
	public interface 	IBattleUiButtonModel
	{
		event Action OnChange;

		int		Cost		{ get; }
		bool	Available	{ get; }
		float	ChargeState	{ get; }
		string	ImageName	{ get; }
		int		Stars		{ get; }

		void	Use			();
		void	InternalUse	();
		void 	FireChange	();
		int	Entity		{ get; }
	}
	
	public interface	IRechargeableValue
	{
		float	Value		{ get; }
		int		MaxValue	{ get; }
	}
	
	public interface	IBattleUiModel
	{
		List<IBattleUiButtonModel>	UnitButtons		{ get; }
		IRechargeableValue			Energy			{ get; }

		IBattleUiButtonModel		EnergyUpgrade	{ get; }
	}

	public interface	ITargetMemory
	{
		/// <summary>
		/// Gets the sorted (from neare to farthest) enemy positions.
		/// </summary>
		/// <value>The enemy sorted positions.</value>
		UnitPosition[]	EnemySortedPositions	{ get; }
		UnitPosition[]	PlayerSortedPositions	{ get; }
		int				PlayerCount				{ get; }
		int				EnemyCount				{ get; }

		bool	IsTargetAvailableFor			(CombatSide side, float pos);
		/// <summary>
		/// Both nearest queries default targetable to true. NearestTargetFor returns an entity id
		/// and NearestTargetPosFor a position.
		/// </summary>
		int		NearestTargetFor				(CombatSide side, float pos, bool targetable = true);
		float 	NearestTargetPosFor 			(CombatSide side, float pos, bool targetable = true);
		List<int>	GetAllTargetsFor			(CombatSide side, float pos, float range, FilterCondition filter = null);
		List<int>	GetAllTargets				(CombatSide side, float left, float right, FilterCondition filter = null);
		/// <summary>
		/// Unlike the overload above it takes no side and spans left to right for every unit; the
		/// filter stays optional, null by default.
		/// </summary>
		List<int> 	GetAllTargets				(float left, float right, FilterCondition filter = null);

		int		GetFarthestTargetInRangeFor		(CombatSide side, float pos, float range, FilterCondition filter = null);

		int		DetectProjectileBlocker			(CombatSide side, int source, int originalTarget);
	}

	public interface	IStatusManager
	{
		void AddStatus(int entity, UnitStatuses status, int duration, int currentTime, float param = 0);
		bool HasStatus(int entity, UnitStatuses status);
		void RemoveStatus(int entity, UnitStatuses status);
		void ToggleAuraStatus(int entity, UnitStatuses status, bool state);

		Lib.ECS.SmallComponentList<StatusInfo> GetList(UnitStatuses status);

		void Disable(int entity, int duration);
	}
}
}
