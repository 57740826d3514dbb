/*
 * Builds the hit effect from an attacker's prototype on a receiver. The x position is the right
 * edge of the receiver's box, and the y position depends on whether the attacker is a projectile
 * and on its trajectory. The effect is owned by the receiver and sorted above it. The callback
 * overload hands the synchronous result straight to its callback, and null is produced when the
 * prototype has no impact effect.
 */
using App.Battle.Components;
using System;
using UnityEngine;

namespace App.Vis.Eff
{
    public class ImpactEffectFactory : IEffectFactory
    {
        public void Create(EffectFactoryParam param, Context context, Action<IEffect> onEffectCreated)
        {
            IEffect effect = Create(param, context);
            if (onEffectCreated != null)
            {
                onEffectCreated(effect);
            }
        }

        public IEffect Create(EffectFactoryParam param, Context context)
        {
            Param impactParam = param as Param;

            IEffect impactEffect = null;
            // Both units are cast with as, so a different Param type or a non-Visual unit yields
            // null here.
            var attacker = impactParam.Attacker as Visual;
            var receiver = impactParam.Receiver as Visual;
            if (attacker.Prototype.ImpactEffect)
            {
                var box = receiver.Box(false);

                // The attacker's impact point, used only for attackers that are not projectiles.
                var pivotPoi = attacker.Poi(Defs.Poi.Impact);
                float position = 0;
                if (attacker.Type == Visual.VisType.Projectile)
                {
                    var prtVis = attacker as ProjectileVisual;
                    var y = receiver.transform.position.y;
                    // Projectile height: a snake bomb hits the receiver's "pivot" point, a beam
                    // keeps its own PositionY, and any other trajectory hits the receiver's
                    // "center" point. A missing point falls back to the receiver's transform y.
                    if (prtVis.Trajectory == ProjectileVisual.TrajectoryType.SnakeBomb)
                    {
                        var targetPoi = receiver.Poi("pivot");
                        if (targetPoi != null)
                        {
                            y = targetPoi.position.y;
                        }
                    }
                    else if (prtVis.Trajectory == ProjectileVisual.TrajectoryType.Beam)
                    {
                        y = prtVis.PositionY;
                    }
                    else
                    {
                        var targetPoi = receiver.Poi("center");
                        if (targetPoi != null)
                        {
                            y = targetPoi.position.y;
                        }
                    }

                    position = y;
                }
                else
                {
                    // Uses the attacker's impact point height, or the centre of its own box when
                    // it has no such point.
                    position = pivotPoi == null ? attacker.Box(false).Center.y : pivotPoi.position.y;
                }
                // Example: a box centre x of 3 and a width of 2 give x 4, the box's right edge.
                Vector3 pos = new Vector3(box.Center.x + box.Size.x * 0.5f, position, 0);
                // Mirrored when the attacker is on the player side.
                impactEffect = BaseEffect.Create(context.ResourceManager.Instantiate(attacker.Prototype.ImpactEffect, true).GetComponent<BaseEffect>(), pos, attacker.Side == CombatSide.Player, context);
                (impactEffect as BaseEffect).Owner = receiver.gameObject;
                // The Id joins the effect name and the receiver Id, so each receiver gets one
                // stable Id per impact prefab.
                impactEffect.Id = (impactEffect as BaseEffect).name + receiver.Id;
                // Sorted above the receiver's objects, with the bottom filter passed to the
                // utility.
                Lib.Vis.Utils.SetSortingOrderOffsetAbove(receiver.gameObject, (impactEffect as BaseEffect).gameObject, new Lib.Vis.Utils.OrderFilter { BottomFilterValue = -20000, UseBottomFilter = true, });
            }

            return impactEffect;
        }
        public class Param : EffectFactoryParam
        {
            public IVisualUnit Attacker;
            public IVisualUnit Receiver;
        }

    }
}
