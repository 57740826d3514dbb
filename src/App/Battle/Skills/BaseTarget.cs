/*
 * Abstract action base that adds a public ITargetMemory field for subclasses.
 */
namespace App.Battle.Skills
{
    public abstract class BaseTarget : BaseAction
    {
        public ITargetMemory TargetMemory;
    }
}
