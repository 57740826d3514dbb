namespace Lib.ECS
{
    /// <summary>
    /// One value per entity, kept in an array sized to the manager's entity capacity.
    /// </summary>
    public class ComponentList<T> : BaseComponentList
    {
        protected readonly T[] Components;

        public ComponentList(string id, EntityManager manager) : base(id, manager)
        {
            Components = new T[manager.EntityCapacity];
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
