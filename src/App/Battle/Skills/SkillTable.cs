/*
 * A per-unit table that maps each event to an ordered list of triggers, each tagged with its slot.
 * GetNewSlotId hands out slot numbers, and Add appends a slot's triggers under an event.
 */
using System.Collections.Generic;
using System.Linq;
using Lib.ECS;

namespace App.Battle.Skills
{
    public class SkillTable
    {
        public Dictionary<SkillEvents, System.Collections.Generic.List<SlotTrigger>> Triggers { get; set; }

        int slotIdCounter;

        public SkillTable()
        {
            Triggers = new Dictionary<SkillEvents, System.Collections.Generic.List<SlotTrigger>>();
        }

        public int RequiredSkillSpace
        {
            get { return slotIdCounter; }
        }

        public int GetNewSlotId()
        {
            // Uses post-increment, so the first call returns 0 and the next returns 1, and
            // RequiredSkillSpace equals the number of slots handed out.
            return slotIdCounter++;
        }

        public void Add(int slotId, SkillEvents skillEvent, System.Collections.Generic.List<SkillTrigger> triggers)
        {
            var slotTriggers = triggers.Select(x => new SlotTrigger { SlotId = slotId, Trigger = x }).ToList();
            List<SlotTrigger> existingTriggers;
            if (Triggers.TryGetValue(skillEvent, out existingTriggers))
            {
                // Appending keeps insertion order, and that is the order the triggers run in for
                // the event.
                existingTriggers.AddRange(slotTriggers);
            }
            else
            {
                Triggers[skillEvent] = slotTriggers;
            }
        }

        public class SlotTrigger
        {
            public int SlotId;

            public SkillTrigger Trigger;
        }
    }
}
