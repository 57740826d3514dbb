/*
 * Pairs an entity id with its float position and a targetable flag.
 */
using Lib.ECS;

namespace App		{
namespace	Battle	{
namespace	Processors	{
	public struct	UnitPosition
	{
		public int		Id;
		public float	Position;
		public bool		Targetable;
	}
}
}
}
