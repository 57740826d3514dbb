/*
 * Loads mission environment records from a JSON resource and attaches them to the matching
 * inspector entries. Init calls LoadFromDb, which deserializes the file and copies each record
 * into the Param whose Mission equals the record key. Loaded becomes true only after all records
 * are processed.
 */
using System;
using System.Collections.Generic;
using Core;
using App.Db.Json;
using Newtonsoft.Json;
using UnityEngine;

namespace App.Vis
{
    #region MissionEnvParam

    public class MissionEnvParam : MonoBehaviourGod
    {
        private const string dbFilename = "Data/envdb";

        [Serializable]
        public class Param
        {
            public string Mission;
            public float CameraX;
            public bool UseCustomCameraRange;
            public float CameraRange;
            public float SlowdownCoef = 1f;
            public BattleEnv.CameraStartPosition CameraStartPosition;
            public bool BossCutScene;
            [NonSerialized]
            public EnvDefinition DbData;
        }

        public bool Loaded;

        public List<Param> Params;

        public override void Init()
        {
            LoadFromDb();
        }

        public void LoadFromDb()
        {
            JsonSerializerSettings jss = new JsonSerializerSettings();
            // Requires a TextAsset at this Resources path; otherwise the as-cast gives null and
            // reading text fails.
            TextAsset asset = Resources.Load(dbFilename) as TextAsset;
            EnvDb json = JsonConvert.DeserializeObject <EnvDb>(asset.text, jss);
            foreach(KeyValuePair<string, EnvDefinition> dbRec in json.MissionEnvironments)
            {
                // Find returns the first match, so when Mission names repeat, only the first entry
                // receives data. Records with no matching entry are skipped, and entries with no
                // record keep a null DbData.
                Param mp = Params.Find(x => x.Mission == dbRec.Key);
                if (mp != null)
                {
                    mp.DbData = dbRec.Value;
                }
            }
            Loaded = true;
        }
    }
    #endregion
}
