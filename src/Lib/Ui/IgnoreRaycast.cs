/*
 * Rejects every location, so this GameObject's graphics are never hit by UI raycasts and pointer
 * events pass through them.
 */
using UnityEngine;

namespace Lib.Ui
{
	public class IgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter 
	{
        #region ICanvasRaycastFilter implementation

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return false;
        }

        #endregion
    }
}
