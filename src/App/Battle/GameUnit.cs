/*
 * Holds a battle unit's name, id, health, maximum health and position as plain properties, exposed
 * through IVisualUnit.
 */
using App.Battle.Components;
using App;

namespace App.Battle {
    public class GameUnit : IVisualUnit {
        public GameUnit(string name) {
            Name = name;
        }

        /// <summary>
        /// Set only by the constructor, so it cannot change after creation.
        /// </summary>
        public string Name {
            get;
            private set;
        }

        public int Id {
            get;
            set;
        }

        /// <summary>
        /// Nothing here keeps this within zero and MaxHealth; callers must enforce any range.
        /// </summary>
        public int Health {
            get;
            set;
        }

		public int MaxHealth {
			get;
			set;
		}

        public float Position {
            get;
            set;
        }

        public void SetTeam(CombatSide side) {
        }

        public void SetAnimationState(AnimationStates state) {
        }
    }
}
