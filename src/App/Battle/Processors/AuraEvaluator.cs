/*
 * Counts how many auras of each status cover a point by sweeping along the battle line. Each aura
 * field adds an entering mark at its left edge and a leaving mark at its right edge. After
 * Preprocess sorts the marks, MoveTo calls with rising distances apply every mark passed, so
 * States holds the number of fields covering the current distance. Reset clears marks and counters
 * and rewinds the mark pool, so repeated passes reuse the same mark objects.
 */
using System;
using System.Collections.Generic;

namespace App.Battle.Processors
{
    public class AuraEvaluator
    {
        public class AuraFieldMark
        {
            public float Position;
            public bool Toggle;
            public UnitStatuses StatusType;
        }

        /// <summary>
        /// One counter per UnitStatuses value, indexed by the status cast to int.
        /// </summary>
        public readonly List<int> States;

        private readonly ComponentLookup lookup;

        private readonly List<AuraFieldMark> fields;
        private List<AuraFieldMark> fieldPool;
        private int poolIndex;
        private int moveIndex;

        public AuraEvaluator(ComponentLookup lookup)
        {
            this.lookup = lookup;
            fields = new List<AuraFieldMark>();
            fieldPool = new List<AuraFieldMark>();
            var values = Enum.GetValues(typeof(UnitStatuses));
            States = new List<int>(values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                States.Add(0);
            }
        }

        /// <summary>
        /// For example, a field from 2 to 5 makes MoveTo(3) raise its counter to 1 and MoveTo(6)
        /// lower it back to 0.
        /// </summary>
        public void AddAuraField(UnitStatuses type, float left, float right)
        {
            fields.Add(GetField(type, left, true));
            fields.Add(GetField(type, right, false));
        }

        private AuraFieldMark GetField(UnitStatuses type, float pos, bool toggle)
        {
            AuraFieldMark result;
            // Pool entries below poolIndex are in use this pass; later entries are overwritten,
            // and new marks are added to the pool only when it runs out.
            if (poolIndex < fieldPool.Count)
            {
                result = fieldPool[poolIndex++];
                result.Position = pos;
                result.Toggle = toggle;
                result.StatusType = type;
            }
            else
            {
                result = new AuraFieldMark {Position = pos, Toggle = toggle, StatusType = type};
                fieldPool.Add(result);
                poolIndex++;
            }

            return result;
        }

        public void Reset()
        {
            fields.Clear();
            poolIndex = 0;
            for (int i = 1; i < States.Count; i++)
            {
                States[i] = 0;
            }
        }

        public void Preprocess()
        {
            fields.Sort((x, y) => x.Position.CompareTo(y.Position));
            moveIndex = 0;
        }

        public void MoveTo(float distance)
        {
            // Marks exactly at distance are applied only by a later call with a larger distance.
            // Distances must not decrease between calls, because moveIndex only moves forward
            // until the next Preprocess.
            while (moveIndex < fields.Count && fields[moveIndex].Position < distance)
            {
                States[(int) fields[moveIndex].StatusType] += fields[moveIndex].Toggle ? 1 : -1;
                moveIndex++;
            }
        }
    }
}
