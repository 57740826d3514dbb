/*
 * Loads a per-language font replacement table from Resources once and caches an instantiated copy
 * in a static field. Callers find a language by exact name, then map a source font name to its
 * replacement for that language.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Lib.Ui {
	public class LanguageFontOverrider : ScriptableObject {
		static LanguageFontOverrider loadedObject;

		[Serializable]
		public class Language{
			[Serializable]
			public class FontOverride {
				public string FromFont;
				public string ToFont;
			}

			public string Name;
			[SerializeField]
			List<FontOverride> overrides;

			public FontOverride GetFontOverride(string fromFont){
				// Returns the first exact match, or null when this language has no override for
				// the font.
				return overrides.Find(x=>x.FromFont.Equals(fromFont));
			}
		}

		public List<Language> languages;

		public static LanguageFontOverrider Get() {
			if(loadedObject == null) {
				loadedObject = Instantiate(Resources.Load<LanguageFontOverrider>("Fonts/LanguageFontOverrider"));
			}
			return loadedObject;
		}

		public Language GetLanguageOverride (string langName)
		{
			return languages.Find(x=>x.Name.Equals(langName));
		}
	}
}
