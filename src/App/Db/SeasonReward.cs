/*
 * Holds one Reward per ranking tier; each field starts with its own Reward instance, so the tiers
 * do not share one.
 */
namespace App.Db {
    public class SeasonReward {
        public string Id;
        public Reward MinAmount = new Reward();
        public Reward Top10 = new Reward();
        public Reward Top5 = new Reward();
        public Reward Top3 = new Reward();
        public Reward Top1 = new Reward();
    }
}
