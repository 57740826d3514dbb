/*
 * Stores a list of unit ids that is saved under the UnitIntros key and converted to and from a
 * JSON array of strings; Init replaces the whole list.
 */
using System.Collections.Generic;
using App.Ui;
using Lib;
using Newtonsoft.Json;

namespace App.Vis
{
    public class IntrodactibleUnits : Serializable
    {
        public List<string> Units = new List<string>();

        public IntrodactibleUnits()
        {
        }

        public void Save()
        {
            Root.Instance.DataSaver.Save(RCUiConfig.DataKey.UnitIntros, this);
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(Units);
        }

        public void Init(string data)
        {
            Units = JsonConvert.DeserializeObject<List<string>>(data);
        }
    }
}
