using System;
using Core;

namespace Lib.Ui.Action
{
    /// <summary>
    /// One step run by a Container: Run starts it, then OnUpdate is called each frame until it
    /// reports the step finished.
    /// </summary>
    [Serializable]
    public abstract class ActionBase : MonoBehaviourGod
    {
        public string Name;

        public string Param;

        public bool Running { get; private set; }

        public void Run()
        {
            Running = true;
            OnRun();
        }

        protected virtual void Update()
        {
            if (Running && OnUpdate())
                Running = false;
        }

        protected abstract void OnRun();

        protected abstract bool OnUpdate();
    }
}
