/*
 * Get returns a random float between From and To; Unity's float Random.Range includes both ends.
 */
using System;
using UnityEngine;
using Core;

namespace App.Vis
{
    public class PathPositionOverrider : MonoBehaviourGod
    {
        public float From;
        public float To;

        public float Get()
        {
            return UnityEngine.Random.Range(From, To);
        }
    }
}
