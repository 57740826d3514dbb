/*
 * Gates effect starts by effect name and context, pairing the CanStart check with
 * MarkStartedEffect to record a start.
 */
namespace App.Vis.Eff
{
	public interface ICustomEffectLimiter 
	{
		bool CanStart (string effectName, object context);
		void MarkStartedEffect (string effectName, object context);
	}
}
