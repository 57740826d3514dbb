/*
 * Scales a ranged effect's trail width, particle emission radius and particle size by a single
 * multiplier.
 */
using UnityEngine;

namespace App.Vis
{
    /// <summary>
    /// Modify ranged effect properties like speed.
    /// </summary>
    public class RangeEffectModificator : MonoBehaviour
    {
        [SerializeField] private TrailRenderer trail;
        [SerializeField] private ParticleSystem ps;

        public void SetMultiplier(float multiplier)
        {
            // The trail gets half the factor, so a multiplier of 2 leaves its width unchanged
            // while radius and size double. Repeated calls compound.
            trail.widthMultiplier = trail.widthMultiplier * multiplier * 0.5f;
            var s = ps.shape;
            s.radius *= multiplier;
            var so = ps.sizeOverLifetime;
            so.yMultiplier *= multiplier;
            so.xMultiplier *= multiplier;
        }
    }
}
