/*
 * Plays a damage-stage effect when a reported value crosses a stage threshold going downward. Init
 * sets the owning visual and effect manager, and ValueChanged compares each new value with the
 * previous one. A matching stage is instantiated, placed at the visual's "center" point, sorted
 * above the visual and handed to the effect manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Vis.Eff;
using App.Battle.Components;
using Core;

namespace App.Vis
{
    public class DestructionComponent : MonoBehaviourGod, IValueChangeReactor
    {
        [Serializable]
        public class DamageStage
        {
            public int Value;
            public BaseEffect Effect;
        }
        [SerializeField]
        public List<DamageStage> damageStages;

        int lastValue;
        Visual visual;
        IEffectManager effectManager;

        public void Init(int value, Visual visual, IEffectManager effectManager)
        {
            // Starting from int.MaxValue means the first ValueChanged plays a stage if the value
            // is already at or below its threshold.
            lastValue = int.MaxValue;
            this.visual = visual;
            this.effectManager = effectManager;
        }

        public void ValueChanged(int value)
        {
            for (int i = 0; i < damageStages.Count; ++i)
            {
                // Only the first crossed stage in list order plays, because of the break. With
                // stages 50 then 20, going from 60 to 10 plays only stage 50.
                if (lastValue > damageStages[i].Value && value <= damageStages[i].Value)
                {
                    OnDamageStage(damageStages[i]);
                    break;
                }
            }

            lastValue = value;
        }

        /// <summary>
        /// Plays a stage directly, with no threshold check, and leaves lastValue unchanged.
        /// </summary>
        public void PlayStage(DamageStage stage)
        {
            OnDamageStage(stage);
        }

        private void OnDamageStage(DamageStage stage)
        {            
            Context context = visual.context;
            BaseEffect eff = context.ResourceManager.Instantiate(stage.Effect.gameObject).GetComponent<BaseEffect>();
            eff.Owner = visual.gameObject;
            IEffect e = BaseEffect.Create(eff, gameObject.transform.position, visual.Side == CombatSide.Enemy, context);
            // After Create, the effect is moved to the visual's "center" point, whatever position
            // was passed to Create.
            eff.transform.position = visual.Poi("center").position;
            Lib.Vis.Utils.SetSortingOrderOffsetAbove(visual.gameObject, (e as BaseEffect).gameObject);
            effectManager.Add(e);
        }
    }
}
