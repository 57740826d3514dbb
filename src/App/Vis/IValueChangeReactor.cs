/*
 * Reacts to an int value: Init sets the starting value with its visual and effect manager, and
 * ValueChanged reports each later value.
 */
using App.Vis.Eff;

namespace App.Vis
{
	public interface IValueChangeReactor 
	{
		void Init(int value, Visual visual, IEffectManager effectManager);
		void ValueChanged(int value);
	}
}
