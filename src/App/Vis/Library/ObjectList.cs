/*
 * Shows one object at a time, chosen by index or at random from a prefab list, under this
 * transform. Awake removes any children already present. Each Instantiate call destroys the
 * previous instance, places the new one through its Pivot or at the local origin, and applies the
 * sorting layer of the nearest SortingLayer above it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core;
using App;
using App.Vis;

namespace App.Vis.Library
{
    public class ObjectList : MonoBehaviourGod
    {
        public string Name;
        public List<GameObject> Objects;
        public GameObject ActiveInstance;
        public int SortingOrderOffset = 0;

        protected override void Awake()
        {
            int childCount = transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                // Unity defers Destroy to the end of the frame, so childCount and child indices
                // stay stable during this loop.
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        public void Instantiate(int index)
        {
            // A null slot leaves the current instance in place. An index outside the list throws
            // ArgumentOutOfRangeException.
            if (Objects[index] == null)
            {
                return;
            }

            if (ActiveInstance != null)
            {
                Destroy(ActiveInstance);
            }
            ActiveInstance = Root.Instance.Res.Instantiate(Objects[index]);
            ActiveInstance.transform.SetParent(gameObject.transform);
            
            Pivot p = ActiveInstance.GetComponent<Pivot>();
            if (p != null)
                p.SetPosition(gameObject.transform.position);
            else
                ActiveInstance.transform.localPosition = Vector3.zero;

            // GetComponentInParent also checks this object itself.
            Lib.Vis.SortingLayer l = GetComponentInParent<Lib.Vis.SortingLayer>();
            if (l != null)
            {
                // Layer, sorting layer and order offset are applied to this whole object, not only
                // to the new instance.
                Lib.Vis.Utils.SetLayer(gameObject, l.sortingLayerName);
                Lib.Vis.Utils.SetSortingLayer(gameObject, l.sortingLayerName);
                Lib.Vis.Utils.SetSortingOrderOffset(SortingOrderOffset, gameObject);
            }
        }

        public void InstantiateRandom()
        {
            if (Objects.Count > 0)
            {
                // The integer overload excludes the upper bound, so any index from 0 to Count - 1
                // can be chosen.
                Instantiate(UnityEngine.Random.Range(0, Objects.Count));
            }
        }
    }
}
