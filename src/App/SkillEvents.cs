using Lib.ECS;

namespace App		{
namespace	Battle	{
namespace	Skills
{
	/// <summary>
	/// Numbered from 0 in order; keep each member's param type note accurate when adding events.
	/// </summary>
	public enum SkillEvents
	{
		OnMinionCreating = 0,	/// param type = null
		OnMinionDying,			/// param type = SkillInfo
		OnMinionStunned,		/// param type = null
		OnMinionThinking,		/// param type = SkillInfo
		OnAuraPulse,			/// param type = SkillInfo
		OnAttacking,			/// param type = null
		OnHitting,				/// param type = null
		OnApplyingDamage,		/// param type = null
		OnSearchingForTarget, 	/// param type = null
		OnMinionPushing,		/// param type = SkillInfo of the unit who pushed(hit) current
	}
}
}
}
