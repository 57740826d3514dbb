/*
 * A one-shot crown effect that flies particles to a slot, reveals the crown there when they
 * finish, and then destroys itself.
 */
using App.Battle.Components;
using UnityEngine;

namespace App.Ui
{
    public class CrownReceiveAnimation : MonoBehaviour
    {
        [SerializeField] private CustomParticlePool particlePoolPlayer;
        [SerializeField] private CustomParticlePool particlePoolEnemy;
        
        public void Show(CrownStatusSlots statusSlots, int amount, CombatSide side)
        {
            Transform destinationCrown = statusSlots.GetCrownTransform(amount);
            CustomParticlePool particlePool = side ==CombatSide.Player ? particlePoolPlayer : particlePoolEnemy;
            particlePool.Emit(false, destinationCrown);
            // The handler is attached after Emit and captures statusSlots and amount, so the slot
            // is lit only when the particles finish.
            particlePool.OnParticleFinish += () =>
            {
                statusSlots.ReceiveCrown(amount);
                Close();
            };
        }
        
        private void Close()
        {
            Destroy(gameObject);
        }
    }
}
