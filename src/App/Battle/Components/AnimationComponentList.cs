/*
 * Tracks each entity's animation state and announces state changes to listeners through OnChanged.
 */
using System;
using Lib.ECS;

namespace App.Battle.Components {
    public class AnimationComponentList : ComponentList<AnimationComponentList.Animation> {
        public struct Animation {
            public AnimationStates ChangedState;
            public AnimationStates CurrentState;
        }

        public AnimationComponentList(EntityManager manager) : base("Animation", manager) {
        }

        public event Action<int, AnimationStates> OnChanged;

        /// <summary>
        /// Both fields are set before OnChanged is raised, so a listener reading the component sees
        /// the new state. ChangedState stays set until FinishStateTransition clears it to None.
        /// </summary>
        public void StartStateTransition(int entity, AnimationStates state) {
            Components[entity].ChangedState = state;
            Components[entity].CurrentState = state;
            if (OnChanged != null) {
                OnChanged.Invoke(entity, state);
            }
        }

        public void FinishStateTransition(int entity) {
            Components[entity].ChangedState = AnimationStates.None;
        }
    }
}
