/*
 * Base class for environment effects that are scene objects and also effects. The effect Name is
 * the GameObject name and Go returns the object itself. By default Run clears Owner and Stop
 * finishes at once; subclasses must report IsRunning.
 */
using UnityEngine;
using Core;
using App.Vis.Eff;

namespace App.Vis
{
    public abstract class EnvEffect : MonoBehaviourGod, IEffect
    {
        #region IEffect implementation
        public App.Vis.Eff.IEffectManager EffectManager { get; set; }
        public GameObject Owner { get; set; }
        public string Name
        {
            get { return name; }
        }
        public string Id { get; set; }
        #endregion

        public virtual void Update() { }
        public virtual void Run()
        {
            Owner = null;
        }
        public abstract bool IsRunning();
        public virtual bool Stop()
        {
            return true;
        }

        public GameObject Go()
        {
            return gameObject;
        }
    }
}
