/*
 * Stores each moving entity's speed and destination as floats along one position axis.
 * DamageApplicator adds a slow movement here as a step back on kill or stun.
 */
using Lib.ECS;

namespace App.Battle.Components {
    public class MovingComponentList : ComponentList<MovingComponentList.Movement> {
        public struct Movement {
            public float Speed;
            public float Destination;

            public Movement(float speed, float destination) {
                Speed = speed;
                Destination = destination;
            }
        }

        public MovingComponentList(EntityManager manager) : base("Moving", manager) {
        }

        public void SetSpeed(int entity, float speed) {
            Components[entity].Speed = speed;
        }

        public void SetDestination(int entity, float pos) {
            Components[entity].Destination = pos;
        }
    }
}
