/*
 * Concrete component lists that store one int or one float per entity, each registered under a
 * string id.
 */
namespace Lib.ECS
{
    public class IntComponentList : ComponentList<int>
    {
        public IntComponentList(string id, EntityManager manager) : base(id, manager) { }
    }

    public class FloatComponentList : ComponentList<float>
    {
        public FloatComponentList(string id, EntityManager manager) : base(id, manager) { }
    }
}
