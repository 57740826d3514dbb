/*
 * Cross-fades two serialized groups of GameObjects by driving the alpha of the Images under them.
 * SetGroup picks the group whose Name matches and the other one, gathers the Images to fade in and
 * out, and starts Switch. Switch moves alpha linearly over duration seconds, or sets it at once
 * without animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Lib.Ui.Evt;
using System.Collections;

namespace Lib.Ui.Comp
{
    public class ImageBlend : MonoBehaviour
    {
        [Serializable]
        public class Group
        {
            public string Name;
            public List<GameObject> GameObjects;
        }

        [SerializeField]
        private float duration;

        [SerializeField]
        private Group keyGroup;

        [SerializeField]
        private Group valueGroup;

        private KeyValuePair<Group, Group> groupPair;

        private List<Image> toActivate;

        private List<Image> toDeactivate;

        public void SetGroup(string name, bool active, bool useAnim = true)
        {
            groupPair = new KeyValuePair<Group, Group>(keyGroup, valueGroup);

            Group group = null;
            Group other = null;

            // A name that matches neither group falls through to valueGroup, so an unknown name
            // with active true fades valueGroup in.
            if (groupPair.Key.Name == name)
            {
                group = groupPair.Key;
                other = groupPair.Value;
            }
            else
            {
                group = groupPair.Value;
                other = groupPair.Key;
            }

            // With active false the roles swap: the named group fades out and the other one fades
            // in.
            if (active)
            {
                toActivate = new List<Image>();

                group.GameObjects.ForEach(x =>
               {
                    // GetComponentsInChildren without includeInactive collects only Images on
                    // active objects at call time.
                    toActivate.AddRange(x.GetComponentsInChildren<Image>());
                });

                toDeactivate = new List<Image>();

                other.GameObjects.ForEach(x =>
                {
                    toDeactivate.AddRange(x.GetComponentsInChildren<Image>());
                });
            }
            else
            {
                toActivate = new List<Image>();

                other.GameObjects.ForEach(x =>
                {
                    toActivate.AddRange(x.GetComponentsInChildren<Image>());
                });

                toDeactivate = new List<Image>();

                group.GameObjects.ForEach(x =>
                {
                    toDeactivate.AddRange(x.GetComponentsInChildren<Image>());
                });
            }

            StartCoroutine(Switch(useAnim));
        }

        private IEnumerator Switch(bool useAnim)
        {
            // With useAnim false, remaining starts at 0, so a single pass sets alphas to 1 and 0
            // and breaks. Because coef divides by duration, duration must not be zero.
            float remaining = useAnim ? duration : 0;

            while (remaining >= 0)
            {
                // coef falls from 1 to 0. For example, with duration 0.5 and 0.2 s left, coef is
                // 0.4, so fade-ins get alpha 0.6 and fade-outs 0.4.
                float coef = remaining / duration;

                for (int i = 0; i < toActivate.Count; i++)
                {
                    Color c = toActivate[i].color;
                    c.a = 1 - coef;
                    toActivate[i].color = c;
                }

                for (int i = 0; i < toDeactivate.Count; i++)
                {
                    Color c = toDeactivate[i].color;
                    c.a = coef;
                    toDeactivate[i].color = c;
                }

                if (remaining > 0)
                {
                    remaining -= Time.deltaTime;
                    // Clamping to 0 gives one last pass at exactly coef 0 before the else branch
                    // breaks, so the final alphas are exactly 1 and 0.
                    remaining = Math.Max(0, remaining);

                    yield return 0;
                }
                else
                {
                    break;
                }
            }
        }
    }
}
