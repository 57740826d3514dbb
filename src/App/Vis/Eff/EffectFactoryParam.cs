/*
 * Base type for factory parameters, carrying one untyped CustomData slot.
 */
using UnityEngine;

namespace App.Vis.Eff
{
    public class EffectFactoryParam
    {
        public object CustomData;
    }
}
