/*
 * Awake gathers the ActionBase components already on this object. AddAction adds a new component
 * but does not put it into that list.
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;

namespace Lib.Ui.Action
{
    public class Container : MonoBehaviourGod
    {
        private List<ActionBase> Actions; 

        public Container()
        {
        }

        protected override void Awake()
        {
            Actions = new List<ActionBase>(GetComponents<ActionBase>());
        }

        public T AddAction<T>() where T: ActionBase
        {
            return gameObject.AddComponent<T>();
        }
    }
}
