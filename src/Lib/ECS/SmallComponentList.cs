using System.Collections.Generic;

namespace Lib.ECS
{
    /// <summary>
    /// A component list for components few entities carry: values are kept by entity in a
    /// dictionary instead of an array of the full capacity.
    /// </summary>
    public class SmallComponentList<T> : BaseComponentList
    {
        protected readonly Dictionary<int, T> Components = new Dictionary<int, T>();

        public SmallComponentList(string id, EntityManager manager) : base(id, manager)
        {
        }

        public T this[int entity]
        {
            get { return Components[entity]; }
            set { Components[entity] = value; }
        }

        public void AddComponent(int entity, T value)
        {
            Components[entity] = value;
            Added(entity);
        }
    }
}
