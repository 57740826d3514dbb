/*
 * Wraps a Reward so it can be stored as JSON text. Serialize writes Reward with Json.NET, and Init
 * replaces it with the object parsed back.
 */
using Lib;
using System;
using App.Db;
using Newtonsoft.Json;
namespace App.Ui.Data
{
    public class LeagueReward : Serializable
    {
        public Reward Reward;

        public LeagueReward() : base() { }

        public LeagueReward(Reward reward) : base() {
            Reward = reward;
        }

        public void Init(string data)
        {
            Reward = JsonConvert.DeserializeObject<Reward>(data);
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(Reward);
        }
    }
}
