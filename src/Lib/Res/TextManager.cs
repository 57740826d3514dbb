/*
 * Holds localized strings as an id-to-text map read from text with alternating id and value lines.
 * A load prefers a copy saved under persistentDataPath and otherwise uses the Resources asset
 * Texts/Texts_<locale>. Init records the locale and falls back to a default locale. UpdateMe
 * reloads the recorded locale asynchronously. GetText fills {*name*} tokens and turns literal \n
 * into line breaks.
 */
using App.Res;
using Dbg;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Lib.Res
{
	public class TextManager : IUpdatable, ITextManager
	{
		const string TOKEN_START = "{*";
		const string TOKEN_END = "*}";

		/// <summary>
		/// Replaced only after a fully successful parse, so a failed load keeps the previous texts.
		/// </summary>
		public Dictionary< string, string > Texts { get; private set; }

		List< string > localizationFiles;

		public List< string > LocalizationFiles {
			get { return this.localizationFiles; }
		}
		string locale;

		public TextManager() {

		}

		public void SaveLocalizationToCache( string locale, string data ) {
			File.WriteAllText( Application.persistentDataPath + "/Texts_" + locale, data );
		}

		public string ReadLocalizationFromCache( string locale ) {
			try {
				var localized = File.ReadAllText( Application.persistentDataPath + "/Texts_" + locale );
				Dbg.Log.Warning( "Localization was loaded from " + Application.persistentDataPath );
				return localized;
			} catch( Exception ) {
				return null;
			}
				
		}

		public void Init( string locale, string defaultLocale ) {			

			// Built by trying to load an asset for every SystemLanguage value.
			localizationFiles = GetAvailableLocalizations().Select( x => "Texts/Texts_" + x.ToString() ).ToList();

			var loaded = Load( locale );
			// Stays the requested locale even when the default is loaded, so UpdateMe retries the
			// requested one.
			this.locale = locale;

			if (loaded == false) {
				Log.Error( "TextManager.Init() couldn't load texts for " + locale + " trying default one: " + defaultLocale );
				Load( defaultLocale );
			}
		}

		public List< SystemLanguage > GetAvailableLocalizations() {
			var result = new List< SystemLanguage >();

			var languages = System.Enum.GetValues( typeof( SystemLanguage ) );
			foreach( var l in languages ) {
				var path = "Texts/Texts_" + l.ToString();

				var textAsset = Resources.Load( path, typeof( TextAsset ) ) as TextAsset;
				if (textAsset != null) {
					result.Add( (SystemLanguage)l );
				}
			}

			return result;
		}

		public string GetTextId( string text ) {
			// Returns the first id whose text matches exactly.
			foreach( var s in Texts ) {
				if (s.Value == text) {
					return s.Key;
				}
			}

			return null;
		}

		/// <summary>
		/// Tokens are name/value pairs: "You have {*n*} coins" with ("n", "5") gives "You have 5
		/// coins". An unpaired last token is ignored. An unknown id yields an empty string; "?" is
		/// returned before any texts are loaded.
		/// </summary>
		public string GetText( string textId, params string[] tokens ) {
			string res = string.Empty;
			if (Texts == null) {
				return "?";
			}

			if (Texts.TryGetValue( textId, out res )) {
				if (tokens != null) {
					for (int i = 1; i < tokens.Length; i += 2) {
						res = res.Replace( TOKEN_START + tokens[ i - 1 ] + TOKEN_END, tokens[ i ] );
					}
				}

				// Replace new line expression with actual new line
				res = res.Replace( @"\n", "\n" );
			}

			return res;
		}

		public bool Parse( string text ) {
			var texts = new Dictionary< string, string >();

			var strReader = new StringReader( text );
			var result = true;

			// Reads two lines per entry; a later duplicate id overwrites an earlier one. An odd
			// line count fails and leaves Texts unchanged.
			while( true ) {
				var id = strReader.ReadLine();
				if (id == null) {
					break;
				}

				var value = strReader.ReadLine();
				if (value == null) {
					Log.Error( "TextManager.Load() textId and textValue not paired!!" );

					result = false;
					break;
				}

				texts[ id ] = value;
			}


			if( result )
			{
				this.Texts = texts;
			}

			strReader.Close();
			strReader.Dispose();

			return result;
		}

		public bool Load( string locale ) {
			var text = ReadLocalizationFromCache( locale );
			if (text == null) {

				var textAsset = Resources.Load( "Texts/Texts_" + locale, typeof( TextAsset ) ) as TextAsset;
				if (textAsset != null)
				{
					text = textAsset.text;
				} else
				{
					Log.Error( "TextManager.Load() loading failed for " + locale );
					return false;
				}
			}


			if (text != null && Parse( text ) == true)
			{
				return true;
			}

			return false;
		}

		IEnumerator LoadAsync( string locale, Action< bool > onFinished ) {
			var text = ReadLocalizationFromCache( locale );
			if (text == null) {


				TextAsset textAsset = null;
				// Goes through the resource manager's LoadAsync, so asset bundles are tried before
				// Resources.
				yield return App.Root.Instance.StartCoroutine(
					App.Root.Instance.Res.LoadAsync< UnityEngine.Object >( 
																		   "Texts/Texts_" + locale, 
																		   ta => { textAsset = ta as TextAsset; }
					) );
				
				if (textAsset != null) {
					text = textAsset.text;
				} else {
					Log.Error( "TextManager.Load() loading failed for " + locale );
				}
			}

			if (text != null && Parse( text ) == true) {
				onFinished( true );
			} else {
				onFinished( false );
			}
		}

		public IEnumerator UpdateMe() {

			// Discards the load result.
			yield return App.Root.Instance.StartCoroutine( LoadAsync( locale, result => { } ) );

		}
	}
}
