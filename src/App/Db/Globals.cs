/*
 * Holds the game's global settings, taken from a flat string-to-string table. The constructor
 * sorts each entry once: values that parse as invariant-culture floats go to numValues, everything
 * else to strValues. Getters then read by key: some index numValues directly and throw
 * KeyNotFoundException when the key is missing or was stored as text, while others go through
 * GetInt, GetFloat or GetStr and fall back to a built-in default. Integer getters truncate the
 * stored float.
 */
using System.Collections.Generic;
using System.Globalization;
using App.Usr.Data;
namespace App.Db {
	public class Globals {
		/// <summary>
		/// Body type of the default summoner.
		/// </summary>
		public const string SummonerMale = "SummonerMale";

		/// <summary>
		/// Body type of the female summoner.
		/// </summary>
		public const string SummonerFemale = "SummonerFemale";

		/// <summary>
		/// The first mission of the campaign map.
		/// </summary>
		public const string FirstMissionId = "ep01_main01";

		/// <summary>
		/// Entries whose text parsed as a float, for example "1.5" or "25".
		/// </summary>
		private readonly Dictionary<string, float> numValues;

		/// <summary>
		/// Entries whose text did not parse as a float, such as mission ids or an empty string.
		/// </summary>
		private readonly Dictionary<string,string> strValues;
		
		public Globals(Dictionary<string, string> jsonValues) {
			this.numValues = new Dictionary<string, float>();
			this.strValues = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> entry in jsonValues) {
				float number = 0f;
				// float.TryParse uses the invariant culture, so the decimal separator does not depend on
				// device locale. Duplicate keys cannot occur since the source is a dictionary.
				if (float.TryParse (entry.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
					this.numValues.Add (entry.Key, number);
				} else {
					this.strValues.Add (entry.Key, entry.Value);
				}
			}
		}
		/// <summary>
		/// Builds a new Cost on each read, with only Hard set.
		/// </summary>
		public Cost StaminaRechargeCost {
			get {
				return new Cost {
					Hard = (int)this.numValues ["StaminaRefillCostHC"]
				};
			}
		}
		
		public int StaminaRechargeTime {
			get {
				// The cast binds before the multiply, so the stored minutes are truncated first:
				// 7.5 becomes 7, giving 420 seconds.
				return (int)this.numValues ["StaminaRefillDurationMinutes"] * 60;
			}
		}
		
		public float MinionBaseMovemementSpeed {
			get {
				// Truncated to a whole number before being returned as float, so 3.7 gives 3.0.
				// ConvertUnits multiplies each unit's MovementSpeed by this.
				return (float)((int)this.numValues ["MinionBaseMovementSpeed"]);
			}
		}
		
		public int BaseAmountOfStarsInMission {
			get {
				return (int)this.numValues ["BaseAmountOfStarsInMission"];
			}
		}
		
		public int MaxSummonerLevel {
			get {
				return (int)this.numValues ["SummonerMaxLevel"];
			}
		}
		
		public float EnergyUpgradeCostPercentageOfCurrentMax {
			get {
				// Truncated the same way, so 12.5 gives 12.0.
				return (float)((int)this.numValues ["EnergyUpgradeCostPercentageOfCurrentMax"]);
			}
		}
		
		public int HCCostForFriendRefresh {
			get {
				return (int)this.numValues ["FriendHelpRefreshCostHC"];
			}
		}
		
		public int SCCostForPvpRefresh {
			get {
				return (int)this.numValues ["PVPExchanceOpponentSCCost"];
			}
		}
		
		public int PVPBattleStaminaCost {
			get {
				return (int)this.numValues ["PVPBattleStaminaCost"];
			}
		}
		public float ClassXPPotionMultiplier {
			get {
				// Unlike its neighbours this is not truncated; the stored float is returned as is.
				return this.numValues ["ClassXPPotionMultiplier"];
			}
		}
		public int FriendshipCooldownHours {
			get {
				// A missing key, or one stored as text, gives 22; a stored 22.9 gives 22.
				return this.GetInt ("FriendshipCooldownHours", 22);
			}
		}
		public int BaseFriendshipLimit {
			get {
				return this.GetInt ("BaseFriendshipLimit", 10);
			}
		}
		public int PvpBattleDurationLimitSec {
			get {
				return this.GetInt ("PvpBattleDurationLimitSec", 1200);
			}
		}
		public float XPBoostPower {
			get {
				return this.GetFloat ("XPBoostPower", 1.5f);
			}
		}
		public float SCBoostPower {
			get {
				return this.GetFloat ("SCBoostPower", 1.5f);
			}
		}
		public int BonusChestCooldownHours {
			get {
				return this.GetInt ("BonusChestCooldownHours", 23);
			}
		}
		public int BaseAISlowdown {
			get {
				return this.GetInt ("BaseAISlowdown", 3000);
			}
		}
		/// <summary>
		/// GetStr reads only strValues, so a value that parsed as a number is not found here and
		/// the default is returned.
		/// </summary>
		public string FreeChestId {
			get {
				return this.GetStr ("FreeChestId", "FreeChestBronze");
			}
		}
		/// <summary>
		/// The key read is FreeSCBundleId, not the property name.
		/// </summary>
		public string FreeCoinsId {
			get {
				return this.GetStr ("FreeSCBundleId", "free_coins");
			}
		}
		public string FreeAndroidGemsId {
			get {
				return this.GetStr ("FreeHCBundleIdAndroid", "wth_android_free");
			}
		}
		public string FreeIOSGemsId {
			get {
				return this.GetStr ("FreeHCBundleIdIOS", "wth_IOS_free");
			}
		}
		
		/// <summary>
		/// Each read builds a new Requirement through CreateRequirement.
		/// </summary>
		public Requirement ShopLockedLevelOrMission {
			get {
				return this.CreateRequirement ("ShopLockedLevelOrMission");
			}
		}
		
		public Requirement PartyLockedLevelOrMission {
			get {
				return this.CreateRequirement ("PartyLockedLevelOrMission");
			}
		}
		
		public Requirement ClanLockedLevelOrMission {
			get {
				return this.CreateRequirement ("ClanLockedLevelOrMission");
			}
		}

		public Requirement EventsLockedLevelOrMission {
			get {
				return this.CreateRequirement ("EventsLockedLevelOrMission");
			}
		}

		public Requirement SummonerSkinsLockedLevelOrMission {
			get {
				return this.CreateRequirement ("SummonerSkinsLockedLevelOrMission");
			}
		}

		/// <summary>
		/// The mission after which asset bundles are needed; until it is finished the map shows
		/// only its first region.
		/// </summary>
		public string AssetBundlesCheck {
			get {
				return this.GetStr ("AssetBundlesCheck", FirstMissionId);
			}
		}

		/// <summary>
		/// The mission after which rewards may be doubled by watching a video ad.
		/// </summary>
		public string VideoAdsEnabler {
			get {
				return this.GetStr ("VideoAdsEnabler", FirstMissionId);
			}
		}

		/// <summary>
		/// The arena whose pvp battles are fought on the campaign map.
		/// </summary>
		public string MapArena {
			get {
				return this.GetStr ("MapArena", "Map");
			}
		}

		public string InviteImageA {
			get {
				return this.GetStr ("InviteImageA", string.Empty);
			}
		}

		public string InviteImageB {
			get {
				return this.GetStr ("InviteImageB", string.Empty);
			}
		}
		public float BerserkFactor {
			get {
				return this.GetFloat ("BerserkFactor", 0.5f);
			}
		}
		
		public float SlowFactor {
			get {
				return this.GetFloat ("SlowFactor", 0.3f);
			}
		}
		
		public float HasteFactor {
			get {
				return this.GetFloat ("HasteFactor", 0.25f);
			}
		}
		
		public int PoisonTickMs {
			get {
				return this.GetInt ("PoisonTickMs", 1000);
			}
		}
		
		public float PoisonHealthPercent {
			get {
				return this.GetFloat ("PoisonHealthPercent", 0.05f);
			}
		}
		
		public int AuraTickMs {
			get {
				return this.GetInt ("AuraTickMs", 1000);
			}
		}
		
		public int KnockbackDurationPerDistance {
			get {
				return this.GetInt ("KnockbackDurationPerDistance", 50);
			}
		}
		
		public int KnockbackBaseDuration {
			get {
				return this.GetInt ("KnockbackBaseDuration", 75);
			}
		}
		
		public int KnockbackImmunityPeriod {
			get {
				return this.GetInt ("KnockbackImmunityPeriod", 2000);
			}
		}
		
		public int PvpEnrageTimer {
			get {
				return this.GetInt ("PvpEnrageTimer", 180000);
			}
		}
		public int EnergyMax {
			get {
				return this.GetInt ("EnergyMax", 100);
			}
		}
		
		public float EnergyRechargeSpeedMs {
			get {
				return this.GetFloat ("EnergyRechargeSpeedMs", 0.009f);
			}
		}
		
		public float EnergyKillChargeBonus {
			get {
				return this.GetFloat ("EnergyKillChargeBonus", 0.2f);
			}
		}
		
		public float InitialEnergyAmount {
			get {
				// Read as an int and then converted, so a stored 25.8 gives 25.0.
				return (float)this.GetInt ("InitialEnergyAmount", 25);
			}
		}
		public float TankOnFighterCoef {
			get {
				return this.GetFloat ("TankOnFighterCoef", 1f);
			}
		}
		
		public float TankOnRangerCoef {
			get {
				return this.GetFloat ("TankOnRangerCoef", 1f);
			}
		}
		
		public float FighterOnTankCoef {
			get {
				return this.GetFloat ("FighterOnTankCoef", 1f);
			}
		}
		
		public float FighterOnRangerCoef {
			get {
				return this.GetFloat ("FighterOnRangerCoef", 1f);
			}
		}
		
		public float RangerOnTankCoef {
			get {
				return this.GetFloat ("RangerOnTankCoef", 1f);
			}
		}
		
		public float RangerOnFighterCoef {
			get {
				return this.GetFloat ("RangerOnFighterCoef", 1f);
			}
		}
		
		public int PVPRetryCost {
			get {
				return this.GetInt ("PVPRetryCost", 1);
			}
		}
		
		public int PVPRevengeCost {
			get {
				return this.GetInt ("PVPRevengeCost", 1);
			}
		}
		
		/// <summary>
		/// Makes two lookups: first the tier count for the rarity, then the level cap for that
		/// count. Example: if "RarityMaxTiersEpic" holds 3, the result is the value under
		/// "MaxLevelTier3". Either key being absent throws KeyNotFoundException.
		/// </summary>
		public int MaxTotalUnitLevel(string rarity) {
			return (int)this.numValues ["MaxLevelTier" + this.MaxRarityTiers (rarity)];
		}

		/// <summary>
		/// Uses the rarity of the card's definition and throws like the string overload when the
		/// key is absent.
		/// </summary>
		public int MaxRarityTiers(CardInfo info) {
			return (int)this.numValues ["RarityMaxTiers" + info.Definition.Rarity];
		}

		public int MaxRarityTiers(string rarity) {
			return (int)this.numValues ["RarityMaxTiers" + rarity];
		}
		
		/// <summary>
		/// Falls back to defaultValue only when the key is absent from numValues, which includes
		/// keys whose value was stored as text.
		/// </summary>
		private float GetFloat(string key, float defaultValue) {
			float result;
			return this.numValues.TryGetValue (key, out result) ? result : defaultValue;
		}
		
		/// <summary>
		/// Truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
		/// </summary>
		private int GetInt(string key, int defaultValue) {
			float value;
			return this.numValues.TryGetValue (key, out value) ? ((int)value) : defaultValue;
		}
		
		private string GetStr(string key, string defaultValue) {
			string result;
			return this.strValues.TryGetValue (key, out result) ? result : defaultValue;
		}
		
		/// <summary>
		/// A text value becomes a mission requirement; otherwise the value is a level, 0 when the
		/// key is absent. Example: "ep02_main03" adds that mission, while "12" was parsed as a
		/// number and gives Level 12. The GetStr default is not reached here because the key was
		/// just found in strValues.
		/// </summary>
		private Requirement CreateRequirement(string key) {
			Requirement requirement = new Requirement ();
			if (this.strValues.ContainsKey (key)) {
				requirement.Missions.Add (this.GetStr (key, "ep01_main01"));
			} else {
				requirement.Level = this.GetInt (key, 0);
			}
			return requirement;
		}

		/// <summary>
		/// The key is MinionMaxLevel followed by the rarity text; 25 when missing.
		/// </summary>
		public int GetMaxUnitLevel(string rarity) {
			return this.GetInt ("MinionMaxLevel" + rarity, 25);
		}
	}
}
