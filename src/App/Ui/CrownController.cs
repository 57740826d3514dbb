/*
 * Turns crown totals for each side into one fly-in animation per newly gained crown.
 * OnCrownChanged compares the incoming total with the count stored for that side and calls
 * OnCrownReceived for each crown number in between. That method updates the stored count and
 * starts a CrownReceiveAnimation toward the matching slot. Slots start hidden in Awake, and Init
 * resets the counts and clears both slot rows.
 */
using System.Collections.Generic;
using App.Battle.Components;
using UnityEngine;

namespace App.Ui
{
    public class CrownController : MonoBehaviour
    {
        [SerializeField] private CrownStatusSlots playerSlots;
        [SerializeField] private CrownStatusSlots enemySlots;
        [SerializeField] private GameObject crownBigStatusPrefab;
        [SerializeField] private List<Transform> playerCrownStartContainer;
        [SerializeField] private List<Transform> enemyCrownStartContainer;
        
        private int playerCrowns;
        private int enemyCrowns;

        private void Awake()
        {
            SetActive(false);
        }

        public void Init()
        {
            playerCrowns = 0;
            enemyCrowns = 0;
            
            playerSlots.Init();
            enemySlots.Init();
        }

        public void SetActive(bool active)
        {
            playerSlots.gameObject.SetActive(active);
            enemySlots.gameObject.SetActive(active);
        }

        public void OnCrownChanged(CombatSide side, int amount)
        {
            // The amount is a running total, not a delta. For example, with playerCrowns = 1 and
            // amount = 3, crowns 2 and 3 are animated. A total at or below the stored count, or
            // zero, animates nothing.
            if (side == CombatSide.Player && amount != playerCrowns && amount != 0)
            {
                for (int i = playerCrowns; i < amount; i++)
                {
                    OnCrownReceived(side, i + 1);
                }
            }
            else if (side == CombatSide.Enemy && amount != enemyCrowns && amount != 0)
            {
                for (int i = enemyCrowns; i < amount; i++)
                {
                    OnCrownReceived(side, i + 1);
                }
            }
        }

        private void OnCrownReceived(CombatSide side, int amount)
        {
            CrownReceiveAnimation animation = CreateCrownReceiveAnimation(side, amount);

            if (side == CombatSide.Player)
            {
                // The stored count moves to each crown as its animation starts, so a repeated
                // total will not replay crowns that are still in flight.
                playerCrowns = amount;
                animation.Show(playerSlots, amount, side);
            }
            else if (side == CombatSide.Enemy)
            {
                enemyCrowns = amount;
                animation.Show(enemySlots, amount, side);
            }
        }

        private CrownReceiveAnimation CreateCrownReceiveAnimation(CombatSide side, int amount)
        {
            GameObject bigCrown = Instantiate(crownBigStatusPrefab);
            // The sides are crossed: an enemy crown starts from the player start container and a
            // player crown from the enemy one. Each list is indexed amount − 1, so it needs at
            // least as many entries as the highest crown number.
            bigCrown.transform.SetParent(side == CombatSide.Enemy ? 
                playerCrownStartContainer[amount - 1]:
                enemyCrownStartContainer[amount - 1]);
            bigCrown.transform.localPosition = Vector3.zero;
            bigCrown.transform.localScale = Vector3.one;
            CrownReceiveAnimation animation = bigCrown.GetComponent<CrownReceiveAnimation>();
            return animation;
        }
    }
    
}
