/*
 * Keeps a bounded first-in-first-out record of dead units' stats for each combat side; adding a
 * record notifies listeners, and callers check availability before removing the oldest record.
 */
using System;
using System.Collections.Generic;
using App.Battle.Components;

namespace App.Battle
{
    public class DeathRecorder
    {
        private readonly SortedList<CombatSide, Queue<UnitStats>> deathQueues;

        public event Action<CombatSide> OnMinionKilled;

        private readonly int maxCapacity;

        public DeathRecorder(int capacity)
        {
            maxCapacity = capacity;
            deathQueues = new SortedList<CombatSide, Queue<UnitStats>>();
            // Only these three sides get a queue, so looking up any other side throws from the
            // SortedList indexer.
            deathQueues[CombatSide.Enemy] = new Queue<UnitStats>(capacity);
            deathQueues[CombatSide.Neutral] = new Queue<UnitStats>(capacity);
            deathQueues[CombatSide.Player] = new Queue<UnitStats>(capacity);
        }

        public bool IsSoulAvailable(CombatSide side)
        {
            return deathQueues[side].Count > 0;
        }

        public UnitStats RemoveSoul(CombatSide side)
        {
            // Check IsSoulAvailable first, because dequeuing an empty queue throws.
            return deathQueues[side].Dequeue();
        }

        public void AddSoul(CombatSide side, UnitStats soul)
        {
            var queue = deathQueues[side];
            // A full queue drops its oldest entry so the count never exceeds maxCapacity; with
            // capacity 3 holding A, B, C, adding D leaves B, C, D.
            if (queue.Count == maxCapacity)
            {
                queue.Dequeue();
            }

            queue.Enqueue(soul);

            // The event fires after the enqueue, so handlers already see the new soul.
            OnMinionKilled?.Invoke(side);
        }
    }
}
