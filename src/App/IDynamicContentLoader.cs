/*
 * Declares a content loader, polled through Update and reporting IsLoadRunning, and a sprite cache
 * notified as named sprites load or unload.
 */
using System;
using UnityEngine;
using Lib;

namespace App
{
	namespace Map
	{
		public interface IDynamicContentLoader
		{
			bool IsLoadRunning { get; }

			void Update();
			void DoInitialLoad( );
			void DoInnerLoad(Action onFadeInFinished);
		}

		public interface ISpriteStreamerCache
		{
			void OnSpriteLoaded(string name, Sprite sprite, Vector3 position, Vector2 size);
			void OnSpriteUnloaded(string name, Vector3 position, Vector2 size);
			Sprite GetSprite(string name);
		}
	}
}
