/*
 * Builds the wave banner effect from one prefab, loaded either synchronously or through a
 * coroutine with a callback. Both paths share InitFromPrefab, which instantiates the prefab,
 * writes the banner text into its TextMesh and returns its BaseEffect.
 */
using System;
using App.Vis;
using UnityEngine;

namespace App.Vis.Eff
{
	public class WaveEffectFactory : IEffectFactory
	{
		private const string EffectPrefabName = "EndlessWave";

		public class Param : EffectFactoryParam
		{
			public int Wave;
			public bool LastWave;
		}

		public WaveEffectFactory()
		{
		}

		public IEffect Create(EffectFactoryParam param, Context context)
		{
			string path = Extensions.Combine("Prefabs/Battle/Effects/", EffectPrefabName);
			GameObject prefab = context.ResourceManager.LoadPrefab(path);
			// A missing prefab yields null. param must be a Param, or InitFromPrefab fails on a
			// null p.
			return prefab != null ? InitFromPrefab(prefab, param as Param, context) : null;
		}

		public void Create(EffectFactoryParam param, Context context, Action<IEffect> onEffectCreated)
		{
			var p = param as Param;

			string path = Extensions.Combine("Prefabs/Battle/Effects/", EffectPrefabName);

			Root.Instance.StartCoroutine(context.ResourceManager.LoadPrefab(path, (prefab) =>
																				  {
				// If the prefab fails to load, onEffectCreated is never called.
				if (prefab != null)
				{
					IEffect eff = InitFromPrefab(prefab, p, context);
					if (onEffectCreated != null)
					{
						onEffectCreated(eff);
					}
				}
			}, false));
		}

		private IEffect InitFromPrefab(GameObject prefab, Param p, Context context)
		{
			GameObject go = context.ResourceManager.Instantiate(prefab, true, null);

			TextMesh textMesh = go.GetComponentInChildren<TextMesh>();

			// Wave is shown plus one, so Wave 2 reads as STR_WAVE text followed by 3. LastWave
			// replaces the number entirely.
			string stringText = p.LastWave ? context.TextManager.GetText("STR_LAST_WAVE") : context.TextManager.GetText("STR_WAVE") + " " + (p.Wave + 1);
			textMesh.text = stringText;

			// Gives null if the prefab has no BaseEffect.
			return go.GetComponent<BaseEffect>();
		}
	}
}
