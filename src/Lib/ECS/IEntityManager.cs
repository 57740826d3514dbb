/*
 * Lifecycle events: entity creation and destruction by entity id, and component addition and
 * removal with two int arguments.
 */
using System;

namespace Lib.ECS
{
    public interface IEntityManager
    {
        event Action<int> OnEntityCreated;
        event Action<int> OnEntityDestroyed;

        event Action<int, int> OnComponentAdded;
        event Action<int, int> OnComponentRemoved;
    }
}
