/*
 * Base for UI controllers. Name exposes the GameObject's name, and Context stays null until
 * InjectUiContext supplies it. Reset, LanguageChanged and OnDestroy are empty hooks for
 * subclasses.
 */
using UnityEngine;
using Core;
using System;

namespace Lib.Ui
{
    public class Controller : MonoBehaviourGod
    {
        public Controller()
        {
        }

        public String Name
        {
            get { return gameObject.name; }
        }

        protected UiContext Context { get; private set; }

        protected override void Awake()
        {
        }

        public void InjectUiContext(UiContext context)
        {
            Context = context;
        }

        public virtual void Reset()
        {
        }

        public virtual void LanguageChanged(string localeId)
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
