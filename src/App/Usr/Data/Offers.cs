/*
 * Holds the current card offers, the purchase counts, a regeneration timestamp and the formula for
 * pricing several copies at once.
 */
using System.Collections.Generic;
using App.Db;

namespace App.Usr.Data
{
  public class Offers
  {
    public Offers()
    {
      CardOffers = new List<CardOfferData>();
      CardOfferPurchases = new List<int>();
    }
    
    public List<CardOfferData> CardOffers { get; set; }
    public List<int> CardOfferPurchases { get; set; }
    public long RegenerationTimestamp { get; set; }
    
    /// <summary>
    /// Each copy costs baseCost times its ordinal number. For baseCost 10, alreadyBought 2 and
    /// count 3, total is 9+12+3=24 and the price is 120, i.e. 10×(3+4+5). Total is always even, so
    /// the halving is exact.
    /// </summary>
    public static int GetPrice(int baseCost, int alreadyBought, int count)
    {
      var cmp1 = count * count;
      var cmp2 = 2 * alreadyBought * count;
      var cmp3 = count;
      var total = cmp1 + cmp2 + cmp3;
      return baseCost * total / 2;
    }

    public class CardOfferData
    {
      public string PrototypeId;
      public int BaseSCCost;
      public int BaseHCCost;
    }
  }
}
