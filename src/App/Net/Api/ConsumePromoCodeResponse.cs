/*
 * Holds the parsed outcome of a promo code: the result state, unit and item counts keyed by name,
 * and amounts for SC, HC and medals.
 */
using System.Collections.Generic;

namespace App.Net.Api {

    public class ConsumePromoCodeResponse : ActionResponse {
        
        public enum Results {UsedUp, Invalid, Valid};

        public Results Result;
        public Dictionary<string, int> Items;
        public Dictionary<string, int> Units;
        public int SC;
        public int HC;
        public int Medals;
    }
}
