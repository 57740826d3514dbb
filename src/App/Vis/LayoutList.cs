/*
 * Places the children in a single row along local x, centred on the parent and spaced ItemSize.x
 * apart. The layout is recomputed when the child count changes.
 */
using UnityEngine;
using Core;

namespace App.Vis
{
    public class LayoutList : MonoBehaviourGod
    {
        public Vector3 ItemSize;

        int itemsCount;
        bool dirty = true;

        void Update()
        {
            if (dirty || itemsCount != transform.childCount)
            {
                itemsCount = transform.childCount;
                Layout();
            }
        }

        void Layout()
        {
            // The first item starts half a row to the left. With 3 items of width 2, x starts at
            // -2 and the positions are -2, 0 and 2. Only ItemSize.x is used, and y and z are 0.
            float x = -itemsCount * ItemSize.x * 0.5f + ItemSize.x * 0.5f;
            for (int i = 0; i < itemsCount; ++i)
            {
                Vector3 pos = new Vector3(x, 0, 0);
                transform.GetChild(i).localPosition = pos;
                x += ItemSize.x;
            }
        }
    }
}
