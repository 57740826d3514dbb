/*
 * Gives systems the frame and total time, the entity manager and logging for each entity.
 */
namespace Lib.ECS
{
    public interface IRunContext
    {
        int FrameTime { get; }
        int TotalTime { get; }
        EntityManager Manager { get; }
        void LogEventForEntity(int entity, string message);
    }
}
