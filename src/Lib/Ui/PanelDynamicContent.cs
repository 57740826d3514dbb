/*
 * Base for content that a subclass coroutine builds asynchronously and that is torn down by
 * destroying every child.
 */
using UnityEngine;
using System.Collections;

namespace Lib.Ui
{
    public abstract class PanelDynamicContent : MonoBehaviour, IDynamicContent
    {
        public void Release()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                // Destroy is deferred to the end of the frame, so childCount does not shrink
                // during this loop.
                Destroy(transform.GetChild(i).gameObject);
            }
            OnRelease();
        }

        public void Load(object data)
        {
            StartCoroutine(LoadCoroutine(data));
        }

        protected abstract IEnumerator LoadCoroutine(object data);

        protected virtual void OnRelease() { }
    }
}
