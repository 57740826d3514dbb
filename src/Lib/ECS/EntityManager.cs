using System;
using System.Collections.Generic;

namespace Lib.ECS
{
    /// <summary>
    /// Entities are indexes below the capacity; each holds a bit mask of the component lists it is
    /// in. FilteredEntities holds the result of the last filtering, the one a processor's Run reads.
    /// </summary>
    public class EntityManager : IEntityManager
    {
        private readonly long[] masks;
        private readonly bool[] alive;
        private readonly List<BaseComponentList> lists = new List<BaseComponentList>();
        private int lastCreated = -1;

        public EntityManager(int capacity)
        {
            masks = new long[capacity];
            alive = new bool[capacity];
            FilteredEntities = new int[capacity];
        }

        public event Action<int> OnEntityCreated;
        public event Action<int> OnEntityDestroyed;
        public event Action<int, int> OnComponentAdded;
        public event Action<int, int> OnComponentRemoved;

        public int EntityCapacity
        {
            get { return masks.Length; }
        }

        public int[] FilteredEntities { get; private set; }
        public int FilteredCount { get; private set; }

        /// <summary>
        /// Gives the list the next free bit; at most 64 lists.
        /// </summary>
        public void AddComponentList(BaseComponentList list)
        {
            if (lists.Count >= 64)
                throw new InvalidOperationException("No free component bit for " + list.Name);
            list.Id = 1L << lists.Count;
            lists.Add(list);
        }

        public T GetList<T>() where T : BaseComponentList
        {
            foreach (var list in lists)
                if (list is T)
                    return (T)list;
            return null;
        }

        /// <summary>
        /// Takes the next free index after the last one created, so a freed index is not handed out
        /// again at once.
        /// </summary>
        public int CreateEntity()
        {
            for (int i = 1; i <= alive.Length; i++)
            {
                int entity = (lastCreated + i) % alive.Length;
                if (!alive[entity])
                {
                    alive[entity] = true;
                    masks[entity] = 0;
                    lastCreated = entity;
                    if (OnEntityCreated != null)
                        OnEntityCreated(entity);
                    return entity;
                }
            }
            throw new InvalidOperationException("Entity capacity " + alive.Length + " reached");
        }

        /// <summary>
        /// Listeners of OnEntityDestroyed still see every component; then each is removed.
        /// </summary>
        public void DeleteEntity(int entity)
        {
            if (!alive[entity])
                return;
            if (OnEntityDestroyed != null)
                OnEntityDestroyed(entity);
            foreach (var list in lists)
                list.RemoveComponent(entity);
            masks[entity] = 0;
            alive[entity] = false;
        }

        public bool EntityHas(int entity, long mask)
        {
            return entity >= 0 && entity < masks.Length && alive[entity] && (masks[entity] & mask) == mask;
        }

        public void AddComponent(int entity, long id)
        {
            masks[entity] |= id;
            if (OnComponentAdded != null)
                OnComponentAdded(entity, BitIndex(id));
        }

        public void RemoveComponent(int entity, long id)
        {
            masks[entity] &= ~id;
            if (OnComponentRemoved != null)
                OnComponentRemoved(entity, BitIndex(id));
        }

        /// <summary>
        /// The component events name a list by its bit's index, the order it was added in.
        /// </summary>
        private static int BitIndex(long id)
        {
            int index = 0;
            for (ulong bits = (ulong)id; bits > 1; bits >>= 1)
            {
                index++;
            }
            return index;
        }

        /// <summary>
        /// The next living entity after previous with every component of mask, or -1.
        /// </summary>
        public int GetNextEntity(int previous, long mask)
        {
            for (int entity = previous + 1; entity < masks.Length; entity++)
                if (EntityHas(entity, mask))
                    return entity;
            return -1;
        }

        /// <summary>
        /// Writes the living entities with every component of mask into target; returns how many.
        /// </summary>
        public int FilterEntitiesInto(int[] target, long mask)
        {
            return FilterEntitiesInto(target, mask, 0);
        }

        public void Filter(Filter filter)
        {
            FilteredCount = FilterEntitiesInto(FilteredEntities, filter.IncludeMask, filter.ExcludeMask);
        }

        public void RunOn(long includeMask, long excludeMask, Action<int> action)
        {
            var entities = new int[masks.Length];
            int count = FilterEntitiesInto(entities, includeMask, excludeMask);
            for (int i = 0; i < count; i++)
                action(entities[i]);
        }

        private int FilterEntitiesInto(int[] target, long includeMask, long excludeMask)
        {
            int count = 0;
            for (int entity = 0; entity < masks.Length; entity++)
                if (EntityHas(entity, includeMask) && (masks[entity] & excludeMask) == 0)
                    target[count++] = entity;
            return count;
        }
    }
}
