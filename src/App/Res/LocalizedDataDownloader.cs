/*
 * Downloads a locale-specific asset and falls back to a "default" variant when that fails. The
 * locale is inserted before the file extension; for example, "cards.json" with "fr" becomes
 * "cards_fr.json".
 */
using UnityEngine;
using System.Collections;
using Lib.Res;

namespace App.Res
{
	public class LocalizedDataDownloader : DataDownloader
	{
		public IEnumerator Download<T>(string name, string locale, System.Action<T> onFinished, System.Action<string> onFailed) where T : UnityEngine.Object
		{
			string localizedName = GetLocalizedName(name, locale);

			bool sucessfull = true;
			// The first failure is swallowed and only clears the flag. onFailed is reached only if
			// the default download also fails.
			yield return Root.Instance.StartCoroutine(Download<T>(localizedName, onFinished, (err) => { sucessfull = false; }));

			if (!sucessfull)
			{
				string defaultName = GetLocalizedName(name, "default");
				yield return Root.Instance.StartCoroutine(Download<T>(defaultName, onFinished, onFailed));
			}
		}

		string GetLocalizedName(string name, string locale)
		{
			string result = string.Empty;

			// The last dot is used, so "a.b.png" becomes "a.b_fr.png", and a name without a dot
			// just gets "_fr" appended.
			int lastDotIndex = name.LastIndexOf('.');
			if (lastDotIndex != -1)
			{
				string extension = name.Substring(lastDotIndex);
				result = name.Substring(0, lastDotIndex) + "_" + locale + extension;
			}
			else
				result = name + "_" + locale;

			return result;
		}
	}
}
