/*
 * Holds one BaseAction and has no behavior of its own.
 */
using App.Battle.Skills;
using Lib.ECS;

namespace App.Battle.Processors.EffectLogic
{
    public class SimpleTimedEffect
    {
        public BaseAction Action;
    }
}
