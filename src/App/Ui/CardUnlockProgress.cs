/*
 * Carries a card's unlock availability and readiness, its progress counter toward a required
 * count, and a quest id.
 */
namespace App.Ui
{
    public class CardUnlockProgress
    {
        public bool IsUnlockAvailable;
        public bool IsUnlockReady;
        public int CounterActual;
        public int CounterRequired;
        public string QuestId;
    }
}
