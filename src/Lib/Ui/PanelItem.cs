/*
 * Loads its child dynamic content when a renderer on this object becomes visible to a camera and
 * releases it when no longer visible, passing the data field on each load.
 */
using UnityEngine;
using Core;

namespace Lib.Ui
{
    public class PanelItem : Controller
    {
        protected IDynamicContent dynamicContent;
        protected object data;

        protected override void Awake()
        {
            base.Awake();

            // This is null when no PanelDynamicContent is found, and Load and Release then do
            // nothing.
            dynamicContent = gameObject.GetComponentInChildren(typeof(PanelDynamicContent)) as PanelDynamicContent;
        }

        public void Release()
        {
            if (dynamicContent != null)
            {
                dynamicContent.Release();
            }
        }

        public void Load()
        {
            if (dynamicContent != null)
            {
                dynamicContent.Load(data);
            }
        }
        
        void OnBecameVisible()
        {
            Load();
        }

        void OnBecameInvisible()
        {
            Release();
        }
    }
}
