/*
 * Lists five comparison kinds: less, greater, equal, and their inclusive forms.
 */
namespace App.Battle.Skills
{
	public enum NumericOperators
	{
		Lesser,
		Greater,
		Equal,
		LesserOrEqual,
		GreaterOrEqual
	}
}
