/*
 * Holds each entity's active skill as a type string, an opaque parameter and an array of slots,
 * each slot running a small timed state machine. A slot starts Undecided; ScheduleReady moves it
 * to Waiting with a due time, ScheduleTrigger moves it to Triggering with another time, and Reset
 * returns it to Undecided with time 0. IsTime compares the stored due time with the current time.
 * Slots also carry a counter and spare int and float values for skill-specific use.
 */
using Lib.ECS;

namespace App.Battle.Components {
    public class ActiveSkillComponentList : ComponentList<ActiveSkillComponentList.Skill> {
        public struct PersistentSkillSpace
        {
            public Phases Phase;
            public int NextTime;
            public int Counter;
            public float FloatVal;
            public int IntVal;
        }

        public struct Skill {
            public string SkillType;
            public object Param;
            public PersistentSkillSpace[] SkillSpaces;
        }

        public enum Phases {
            Undecided
            ,Waiting
            ,Triggering
        }

        public ActiveSkillComponentList(EntityManager manager) : base("Skill", manager) {
        }

        /// <summary>
        /// Adds a fresh Skill, so SkillType and Param start null. With count 0 or less, SkillSpaces
        /// stays null; every slot accessor except IsTime and ResetAllTriggers then throws.
        /// </summary>
        public void InitSkillSpace(int entity, int count) {
            AddComponent(entity, new Skill());
            if (count > 0)
                Components[entity].SkillSpaces = new PersistentSkillSpace[count];
        }

        public int GetCounter(int entity, int slot) {
            return Components[entity].SkillSpaces[slot].Counter;
        }

        public void SetCounter(int entity, int slot, int value) {
            Components[entity].SkillSpaces[slot].Counter = value;
        }

        public void IncCounter(int entity, int slot) {
            Components[entity].SkillSpaces[slot].Counter += 1;
        }

        public void ResetCounter(int entity, int slot) {
            Components[entity].SkillSpaces[slot].Counter = 0;
        }

        public bool IsUndecided(int entity, int slot) {
            return Components[entity].SkillSpaces[slot].Phase == Phases.Undecided;
        }

        public void ScheduleReady(int entity, int slot, int time) {
            Components[entity].SkillSpaces[slot].Phase = Phases.Waiting;
            Components[entity].SkillSpaces[slot].NextTime = time;
        }

        public bool IsWaiting(int entity, int slot) {
            return Components[entity].SkillSpaces[slot].Phase == Phases.Waiting;
        }

        /// <summary>
        /// Returns true once the slot's due time is reached: with NextTime 1000, time 1000 or later
        /// gives true and 999 gives false. Any exception, such as a null slot array or an
        /// out-of-range slot, yields false instead of propagating.
        /// </summary>
        public bool IsTime(int entity, int slot, int time) {
            try
            {
                return Components[entity].SkillSpaces[slot].NextTime <= time;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public void ScheduleTrigger(int entity, int slot, int time) {
            Components[entity].SkillSpaces[slot].Phase = Phases.Triggering;
            Components[entity].SkillSpaces[slot].NextTime = time;
        }

        public bool IsTriggering(int entity, int slot) {
            return Components[entity].SkillSpaces[slot].Phase == Phases.Triggering;
        }

        public void Reset(int entity, int slot) {
            Components[entity].SkillSpaces[slot].Phase = Phases.Undecided;
            Components[entity].SkillSpaces[slot].NextTime = 0;
        }

        /// <summary>
        /// Returns every slot to Undecided with NextTime 0; an entity created with no slots is left
        /// untouched.
        /// </summary>
        public void ResetAllTriggers(int entity) {
            if (Components[entity].SkillSpaces != null) {
                for (int i = 0; i < Components[entity].SkillSpaces.Length; i++) {
                    Reset(entity, i);
                }
            }
        }

        public void SetIntValue(int entity, int slot, int value) {
            Components[entity].SkillSpaces[slot].IntVal = value;
        }

        public void SetFloatValue(int entity, int slot, float value) {
            Components[entity].SkillSpaces[slot].FloatVal = value;
        }
    }
}
