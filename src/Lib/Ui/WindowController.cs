/*
 * Controller for a window: it caches its Window view, sets default flags on Awake and closes
 * itself through the context's window manager, using its own Name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lib.Ui
{
    public class WindowController : Controller
    {
        public bool DestroyOnSceneLoad { get; set; }
        public bool HudInFront { get; set; }
        
        public Window View { get; set; }
        public bool HasBackground { get; set; }

        public List<string> Flags;

        protected override void Awake()
        {
            View = GetComponent<Window>();
            DestroyOnSceneLoad = true;
            HudInFront = false;
        }
        /// <summary>
        /// Empty override, so the base Controller Init is not called for windows.
        /// </summary>
        public override void Init(object param)
        {
        }

        public void Close()
        {
            Context.WindowManager.CloseWindow(Name);
        }
    }
}
