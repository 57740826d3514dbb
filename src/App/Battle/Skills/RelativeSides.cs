/*
 * Names two relations between sides: the same one or the opposite.
 */
namespace App.Battle.Skills
{
	public enum RelativeSides
	{
		Same,
		Opposite
	}
}
