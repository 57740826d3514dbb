/*
 * Holds one owned card's stored fields (id, definition id, level, copy count, equipped perks) and
 * derives its game stats from a unit definition and the shared data helpers attached by
 * SetUnitDefinition. Every derived property reads data or cachedDef, so SetUnitDefinition must run
 * before any of them is used. Those two private fields are not serialized by Json.NET, so a card
 * loaded from JSON has only its stored fields until SetUnitDefinition is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Db;
using Newtonsoft.Json;

namespace App.Usr.Data
{
  public class CardInfo
  {
    public CardInfo()
    {
      EquippedPerks = new List<string>();
    }

    /// <summary>
    /// The copy shares data and cachedDef and gets its own list of EquippedPerks.
    /// </summary>
    public CardInfo(CardInfo source)
    {
      Id = source.Id;
      DefinitionId = source.DefinitionId;
      Level = source.Level;
      Count = source.Count;
      data = source.data;
      cachedDef = source.cachedDef;
      // A null source list still gives the copy an empty list of its own.
      EquippedPerks = source.EquippedPerks != null ? new List<string>(source.EquippedPerks) : new List<string>();
    }

    public string Id { get; set; }
    public string DefinitionId { get; set; }
    public int Level { get; set; }
    public int Count { get; set; }
    /// <summary>
    /// Stars has no JsonIgnore, so serializing a card with Json.NET calls this getter, and
    /// SetUnitDefinition must have run first.
    /// </summary>
    public int Stars
    {
      get { return data.Utils.GetStarsFromLevel(Level, cachedDef.Rarity); }
    }
    public List<string> EquippedPerks { get; set; }
    
    [JsonIgnore]
    public float Speed
    {
      get { return cachedDef.MovementSpeed; }
    }
    
    [JsonIgnore]
    public float GetAttackSpeed
    {
      get { return cachedDef.AttackCooldown + cachedDef.AttackSpeed; }
    }
    
    /// <summary>
    /// Attack, Health and Cost pass EquippedPerks to the scaling helpers, so equipping or removing
    /// a perk changes them; the spell values below use only the level.
    /// </summary>
    [JsonIgnore]
    public int Attack
    {
      get { return data.Utils.ScaleAttack(cachedDef, Level, EquippedPerks); }
    }
    
    [JsonIgnore]
    public int Health
    {
      get { return data.Utils.ScaleHealth(cachedDef, Level, EquippedPerks); }
    }

    [JsonIgnore] 
    public int Cost
    {
      get { return data.Utils.ScaleCost(cachedDef, Level, EquippedPerks); }
    }

    [JsonIgnore]
    public UnitDefinition Definition
    {
      get { return cachedDef; }
    }
    
    [JsonIgnore] 
    public int MaxLevel
    {
      get { return data.Globals.GetMaxUnitLevel(cachedDef.Rarity); }
    }

    [JsonIgnore]
    public int NextLevelUpCost
    {
      get { return data.Utils.GetLevelUpPrice(Level, cachedDef.Rarity); }
    }
    
    [JsonIgnore]
    public int CopiesRequired
    {
      get { return data.Utils.GetLevelUpCount(Level, cachedDef.Rarity); }
    }

    [JsonIgnore] 
    public List<string> UnlockedPerks
    {
      // These are the perk ids unlocked at the current level, which may differ from the perks in
      // EquippedPerks.
      get { return data.Utils.GetUnlockedPerkIds(cachedDef, Level); }
    }

    [JsonIgnore]
    public float AreaOfEffect
    {
      get { return data.Utils.GetSpellAreaOfEffect(cachedDef, Level); }
    }
    
    [JsonIgnore]
    public float Duration
    {
      get { return data.Utils.GetSpellDuration(cachedDef, Level); }
    }
    
    [JsonIgnore]
    public int SpellPower
    {
      get { return data.Utils.ScaleSkillAttack(cachedDef, Level); }
    }

    private IData data;
    private UnitDefinition cachedDef;
    
    /// <summary>
    /// Call this again after changing DefinitionId, because cachedDef is only refreshed here.
    /// </summary>
    public void SetUnitDefinition(IData data)
    {
      this.data = data;
      // The definition is cached, so later getters skip the dictionary lookup.
      cachedDef = data.Units[DefinitionId];
    }

    public bool HasPerk(string perk)
    {
      // Perks built into the definition count even when they are not equipped.
      return this.EquippedPerks.Contains(perk) || this.Definition.Perks.Any(x => x.Perk == perk);
    }
  }
}
