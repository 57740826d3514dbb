/*
 * Base for a scene's UI controller: it caches its UiSceneView on Awake and provides a LeaveScene
 * hook that runs before destruction.
 */
using UnityEngine;

namespace Lib.Ui
{
    public class UiSceneController : Controller
    {
        public UiSceneView View { get; set; }
        protected override void Awake ()
        {
            View = GetComponent<UiSceneView> ();
        }
        public virtual void LeaveScene()
        {
            
        }
    }
}
