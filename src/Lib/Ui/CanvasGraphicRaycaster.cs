/*
 * A GraphicRaycaster whose sortOrderPriority is whatever SetPriority last stored, 0 until then, in
 * place of the base value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lib.Ui
{
    public class CanvasGraphicRaycaster : GraphicRaycaster
    {
        public override int sortOrderPriority
        {
            get { return customPriority; }
        }

        private int customPriority = 0;

        public void SetPriority(int priority)
        {
            customPriority = priority;
        }
    }
}
