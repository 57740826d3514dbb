/*
 * Stores every scripted AI pattern and mission in keyed dictionaries and persists the whole object
 * as indented JSON. Each editing call (CreateNew, Delete, Rename) changes Definitions and then
 * calls Save, which stamps the current version before writing, so the file follows every edit.
 * LoadAiDb reads the same data back through the Resources text asset, passes it to Upgrade, and
 * returns null when no asset exists.
 */
namespace App.Db.AI
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Dbg;
	using Lib;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	using Newtonsoft.Json.Serialization;
	using UnityEngine;

	public class ScriptedAIDb
	{
		public const int CurrentVersion = 2;

		public ScriptedAIDb()
		{
			this.Definitions = new DbDictionary<string, ScriptedAIPattern>();
			this.Missions = new DbDictionary<string, ScriptedAIMission>();
		}

		public int Version { get; set; }

		public DbDictionary<string, ScriptedAIPattern> Definitions { get; set; }

		public int IDCounter { get; set; }

		public DbDictionary<string, ScriptedAIMission> Missions { get; set; }

		public string CreateNew()
		{
			// The counter is post-incremented and saved with the rest, so a fresh database hands
			// out "ai0" first and then stores 1.
			string id = "ai" + this.IDCounter++;
			var def = new ScriptedAIPattern();
			this.Definitions.Add( id, def);
			Save( this);
			
			return id;
		}
		
		public void Delete( string id)
		{
			this.Definitions.Remove( id);
			Save( this);
		}
		
		/// <summary>
		/// The pattern object is kept and only its key changes; Add throws if newId is already
		/// taken, and the old key is put back before the exception leaves.
		/// </summary>
		public void Rename( string id, string newId)
		{
			var pattern = this.Definitions[ id];
			this.Definitions.Remove( id);
			try
			{
				this.Definitions.Add( newId, pattern);
			}
			catch
			{
				this.Definitions.Add( id, pattern);
				throw;
			}
			Save( this);
		}
		
		public static void Save( ScriptedAIDb db)
		{
			UpdateBeforeSave( db);
			// FileMode.Create truncates an existing file, so the old content is replaced whole
			// rather than merged.
			using ( FileStream fs = File.Open("Assets/Resources/Data/aidb.txt", FileMode.Create))
			using ( var sw = new StreamWriter( fs))
			using ( JsonWriter writer = new JsonTextWriter(sw))
			{
				writer.Formatting = Formatting.Indented;
				var serializer = new JsonSerializer();
				serializer.Serialize(writer, db);
			}
		}

		public static void UpdateBeforeSave( ScriptedAIDb db)
		{
			db.Version = ScriptedAIDb.CurrentVersion;
		}
		
		public static void Upgrade( ScriptedAIDb db, IData gameDb)
		{
		}

		public static ScriptedAIDb LoadAiDb( IData gameDb)
		{
			Dbg.BaseLog logger = Dbg.Logging.Get( "default");
			try
			{		
				var settings = new JsonSerializerSettings();
				// The handler only logs; it never marks the error handled, so Json.NET still
				// throws and the catch below logs the message and rethrows.
				settings.Error = ( sender, args) =>
					{
						ErrorContext context = args.ErrorContext;
						logger.Error( context.Error.ToString());
						logger.Error( " member: " + context.Member.ToString());
						logger.Error( " original object: " + context.OriginalObject.ToString());
					};
				settings.Converters = new List<JsonConverter>() { new StringEnumConverter()};
		
				// Resources.Load takes the path under the Resources folder without its extension,
				// which is the aidb.txt file that Save writes.
				var asset = Resources.Load( "Data/aidb") as TextAsset;
				if ( asset != null)
				{
					var db = JsonConvert.DeserializeObject<ScriptedAIDb>( asset.text, settings);
					Upgrade( db, gameDb);
					return db;
				}
				return null;
			}
			catch( Exception e)
			{
				logger.Error( e.Message);
				throw;
			}
		}

		public static Rect CreateRect( LightVector2 pos)
		{
			// Only the 250 by 100 size survives, because the 100,100 position is replaced: a pos
			// of (40, 60) gives a rect at 40,60 sized 250 by 100.
			var rect = new Rect( 100, 100, 250, 100);
			rect.position = pos.UnityVector;
			return rect;
		}
	} 
}
