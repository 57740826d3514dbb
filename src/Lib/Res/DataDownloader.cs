using System;
using System.Collections;
using UnityEngine;

namespace Lib.Res
{
	/// <summary>
	/// Downloads a named file from under Url; a texture or a sound arrives as that asset, and a
	/// failed request gives its error to onFailed.
	/// </summary>
	public class DataDownloader : MonoBehaviour
	{
		public string Url;

		public IEnumerator Download<T>(string name, Action<T> onFinished, Action<string> onFailed) where T : UnityEngine.Object
		{
			WWW www = new WWW(Url + "/" + name);
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				onFailed(www.error);
				yield break;
			}

			UnityEngine.Object asset = null;
			if (typeof(T) == typeof(Texture2D))
			{
				asset = www.texture;
			}
			else if (typeof(T) == typeof(AudioClip))
			{
				asset = www.GetAudioClip();
			}
			onFinished(asset as T);
		}
	}
}
