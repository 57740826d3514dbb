using System;

namespace Lib.ECS
{
    /// <summary>
    /// The non-generic part of a component list: its name, its bit in the entity masks and the
    /// added/removed events, so the manager and filters can hold lists of any value type.
    /// </summary>
    public abstract class BaseComponentList
    {
        protected BaseComponentList(string name, EntityManager manager)
        {
            Name = name;
            Manager = manager;
        }

        public string Name { get; private set; }

        /// <summary>
        /// One bit, given by the manager when the list is added to it.
        /// </summary>
        public long Id { get; internal set; }

        protected EntityManager Manager { get; private set; }

        public event Action<int> OnAdded;
        public event Action<int> OnRemoved;

        /// <summary>
        /// Does nothing when the entity has no such component. The value stays readable until the
        /// entity gets the component again, so code still holding the entity can finish with it.
        /// </summary>
        public void RemoveComponent(int entity)
        {
            if (!Manager.EntityHas(entity, Id))
                return;
            if (OnRemoved != null)
                OnRemoved(entity);
            Manager.RemoveComponent(entity, Id);
        }

        protected void Added(int entity)
        {
            Manager.AddComponent(entity, Id);
            if (OnAdded != null)
                OnAdded(entity);
        }
    }
}
