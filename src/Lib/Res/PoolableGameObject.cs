/*
 * A pooled object either goes back to its pool or is really destroyed, depending on
 * UsingPoolSystem. Returning it to the pool resets it, deactivates it and parents it under
 * ContainerTransform. Setting FreeInPool to false reactivates it and detaches it to the scene
 * root.
 */
using UnityEngine;
using Core;

namespace Lib.Res
{ 
    public class PoolableGameObject : MonoBehaviourGod, IPoolable
    {
        #region IPoolable implementation

        public bool UsingPoolSystem {
            get;
            set;
        }

        public Transform ContainerTransform {
            get;
            set;
        }

        public virtual void Destroy ()
        {
            if (UsingPoolSystem)
            {
                // The FreeInPool check makes repeated Destroy calls reset the object only once.
                if (!FreeInPool)
                {
                    Reset();
                    FreeInPool = true;
                }
            }
            else
            {
                // This resolves to Unity's Object.Destroy taking the GameObject, not to this
                // parameterless override.
                Destroy(gameObject);
            }
        }

        bool freeInPool;
        public virtual bool FreeInPool {
            get
            {
                return freeInPool;
            }
            set
            {
                freeInPool = value;
                gameObject.SetActive(!freeInPool);
                transform.SetParent(freeInPool ? ContainerTransform : null);
            }
        }

        #endregion

        public virtual void Reset(){}

        protected virtual void OnDestroy()
        {
            if (!App.Root.IsQuitting && UsingPoolSystem)
            {
            }
        }
    }
}
