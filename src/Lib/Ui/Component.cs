/*
 * Base for UI parts that can be reparented; subclasses override SetParent to also fix their
 * layout.
 */
using Core;
using UnityEngine;

namespace Lib.Ui
{
    public class Component : MonoBehaviourGod
    {
        protected override void Awake()
        {
        }

        public virtual void SetParent(RectTransform parent)
        {
            transform.SetParent(parent);
        }
    }
}
