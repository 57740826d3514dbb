/*
 * Loads the game database: it reads the cached world text, or the bundled Data/gamedb resource
 * when no cache exists, deserializes it into JsonDb, converts that into Data and attaches a
 * DBUtils built over the result. Id must be set before Create, since it is combined with the final
 * data text to make the token string given to DbConverter. Any exception is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using App.Db.AI;
using App.Db.Json;
using Dbg;
using Lib;
using Lib.Utils;
using UnityEngine;
using Logging = Dbg.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace App.Db {
    public class JSONDataFactory : IDataFactory        {
        public string Id { get; set; }

        public IData Create ()
        {
            Dbg.BaseLog log = Logging.Get ("default");
            try {

                var jsonSettings = new JsonSerializerSettings ()
                {

                    Error = (sender, args) => {
                        var err = args.ErrorContext;
                        log.Error (err.Error.ToString ());
                        log.Error (" member: " + err.Member);
                        log.Error (" original object: " + err.OriginalObject);
                    },
                    Converters = new List<JsonConverter>() {new Newtonsoft.Json.Converters.StringEnumConverter()}
                };

                string datafile = UserSerializer.ReadCachedWorld ();
                if (string.IsNullOrEmpty (datafile)) {
                    TextAsset textAsset = Resources.Load ("Data/gamedb") as TextAsset;

                    datafile = textAsset.text;
                }


				JsonDb jsonDb = null;
				try{
                	jsonDb = JsonConvert.DeserializeObject<JsonDb> (datafile, jsonSettings);
				}
				catch (JsonReaderException e) {
					// Only a reader error whose message contains '~' triggers the repair, cache
					// write and retry.
					if (e.Message.Contains("~")) {
						// Repair a cached data file whose quotes were stored as '~' and cache the repaired version.
						datafile = datafile.Replace('~', '"');
						UserSerializer.SaveWorldToCache (datafile);
	                	jsonDb = JsonConvert.DeserializeObject<JsonDb> (datafile, jsonSettings);
					}
				}


                DbConverter dbConverter = new DbConverter ();
                // The token is made from datafile after any repair, so it matches the text that
                // was actually parsed.
                Data data = dbConverter.Convert (jsonDb, HmacSHA1.CreateToken (datafile, this.Id));
                data.Utils = new DBUtils (data);

                return data;
            } catch (Exception ex) {
                log.Error (ex.Message);
                throw;
            }
        }
        
    }
}
