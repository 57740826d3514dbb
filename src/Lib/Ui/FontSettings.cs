/*
 * Loads the font settings asset from Resources once, keeps an instantiated copy in a static field,
 * and looks up per-font line spacing by exact name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Lib.Ui {
	public class FontSettings : ScriptableObject {

		static FontSettings loadedObject;

		[Serializable]
		public class Settings
		{
			public string Name;
			public float LineSpacing;
		}

		public List<Settings> settings;

		public static FontSettings Get() {
			if(loadedObject == null) {
				loadedObject = Instantiate(Resources.Load<FontSettings>("Fonts/FontSettings"));
			}
			return loadedObject;
		}

		public Settings GetFontSettings(string name) {
			// Returns the first entry whose Name equals the argument, or null if none matches.
			return settings.Find(x => x.Name.Equals(name));
		}
	}
}
