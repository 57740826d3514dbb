/*
 * Component holding a single PoiName string; it has no behaviour of its own.
 */
using UnityEngine;
using Core;

namespace App.Vis.Library
{
    public class PoiList : MonoBehaviourGod
    {
        public string PoiName;
    }
}
