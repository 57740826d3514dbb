/*
 * Collects every ActiveLimit in its hierarchy and passes each value change on to all of them, so
 * each one shows or hides itself against its own range. Init has to run before ValueChanged,
 * because Init builds the list that ValueChanged walks.
 */
using System.Collections.Generic;
using App.Vis;
using Core;
using UnityEngine;
using App.Vis.Eff;

namespace App.Vis
{
    public class ActiveLimitRoot : MonoBehaviourGod, IValueChangeReactor
    {
        private List<ActiveLimit> activeLimitGos;
        private Visual visual;
        public int Value;

        protected override void Awake()
        {
            Init();
        }
        
        public void Init(int value, Visual visual, IEffectManager effectManager)
        {
            this.visual = visual;
            Value = value;

            activeLimitGos = new List<ActiveLimit>();
            // The true argument also returns inactive children, so objects already hidden by their
            // range are still found. The root's own Transform is in the result as well, so an
            // ActiveLimit on the root is collected too.
            Transform[] tr = gameObject.GetComponentsInChildren<Transform>(true);
            foreach (Transform t in tr)
            {
                ActiveLimit al = t.GetComponent<ActiveLimit>();
                if (al != null)
                {
                    activeLimitGos.Add(al);
                }
            }
        }

        public void ValueChanged(int value)
        {
            // Children are updated before Value is stored, so Value holds the last value that was
            // sent out.
            activeLimitGos.ForEach(x => x.Actualize(value));
            Value = value;
        }
    }
}
