/*
 * Builds effects from a parameter and context, either returned at once or handed later to a
 * callback.
 */
using System;

namespace App.Vis.Eff
{
	public interface IEffectFactory 
	{
		IEffect Create(EffectFactoryParam param, Context context);
		void Create (EffectFactoryParam param, Context context,Action<IEffect> onEffectCreated);
	}
}
