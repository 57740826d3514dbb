/*
 * On Start, shows or hides this object and its active descendants according to whether the device
 * ranks above lowerPerfClass.
 */
using System;
using UnityEngine;

namespace App.Vis
{
    public class PerformanceCondition : MonoBehaviour
    {
        [SerializeField]
        Lib.DeviceInfo.PerformanceClass lowerPerfClass;

        private Transform[] trs;

        private void Start()
        {
            // Without the includeInactive argument, children that are already inactive are not
            // returned and keep their state.
            trs = gameObject.GetComponentsInChildren<Transform>();
            bool isActive = Root.Instance.Device.IsDeviceBetterThan(lowerPerfClass);
            Array.ForEach(trs, x => x.gameObject.SetActive(isActive));
        }
    }
}
