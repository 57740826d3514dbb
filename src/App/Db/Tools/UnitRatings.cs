/*
 * Rates each prototype unit in the database and formats the ratings as semicolon-separated text.
 * Analyze scales attack, health and cost to level 1 through db.Utils, derives per-second and
 * per-energy ratios into a Rating, then writes one line per rating sorted by Class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using App.Db;
using App.Db.Json;

namespace App.Db.Tools
{
    public static class UnitRatings
    {
        public class Rating
        {
            public string Id;
            public string Class;
            public float Cooldown;
            public float Power;
            public float Health;
            public float Range;
            public float Cost;
            public bool Splash;
            public float HealthPerSecond;
            public float DamagePerSecond;
            public float HealthPerSecondPerEnergy;
            public float DamagePerSecondPerEnergy;
        }

        public static void Analyze(IData db)
        {
            var list = new List<Rating>();

            // Derived units, whose PrototypeId points at another key, are skipped, so each
            // prototype is rated once.
            foreach (var kv in db.Units.Where(x=>x.Value.PrototypeId == x.Key))
            {
                var rating = new Rating();

                rating.Id = kv.Key;
                rating.Class = kv.Value.UnitType;
                rating.Cooldown = kv.Value.Cooldown;

                rating.Power = db.Utils.ScaleAttack(kv.Value, 1);
                rating.Health = db.Utils.ScaleHealth(kv.Value, 1);
                rating.Cost = db.Utils.ScaleCost(kv.Value, 1);
                rating.Range = kv.Value.Range;
                rating.Splash = kv.Value.Splash;

                // A zero Cooldown gives infinity or NaN here, not an exception.
                rating.HealthPerSecond = rating.Health / rating.Cooldown;
                // For AttackSpeed 0.8 plus AttackCooldown 0.4 the gap is 1.2, so Power 60 gives 50
                // per second; a gap of 0.03 or less uses Cooldown instead.
                var spacing = kv.Value.AttackSpeed + kv.Value.AttackCooldown;
                rating.DamagePerSecond = rating.Power / (spacing > 0.03f ? spacing : rating.Cooldown);

                rating.HealthPerSecondPerEnergy = rating.HealthPerSecond/rating.Cost;
                rating.DamagePerSecondPerEnergy = rating.DamagePerSecond/rating.Cost;

                list.Add(rating);
            }

            var sb = new StringBuilder();
            foreach (var x in list.OrderBy(x => x.Class))
            {
                // Columns: Id, Class, Cooldown, Power, Health, Cost, Range, Splash, then health
                // and damage per second, each followed by its per-energy value; floats use the
                // current culture's format.
                sb.Append(x.Id).Append(";");
                sb.Append(x.Class).Append(";");
                sb.Append(x.Cooldown).Append(";");
                sb.Append(x.Power).Append(";");
                sb.Append(x.Health).Append(";");
                sb.Append(x.Cost).Append(";");
                sb.Append(x.Range).Append(";");
                sb.Append(x.Splash).Append(";");
                sb.Append(x.HealthPerSecond).Append(";");
                sb.Append(x.HealthPerSecondPerEnergy).Append(";");
                sb.Append(x.DamagePerSecond).Append(";");
                sb.Append(x.DamagePerSecondPerEnergy);
                sb.AppendLine();
            }

            var result = sb.ToString();
        }
    }
}
