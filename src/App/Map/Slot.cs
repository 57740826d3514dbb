/*
 * Holds a mission id and number, and passes mouse-up events to the mission controller assigned to
 * it, if one is set.
 */
using UnityEngine;
namespace App.Map
{
    public class Slot : MonoBehaviour
    {
        public string MissionId;
        public int Number;

        public MissionController MissionContoller
        {
            get;
            set;
        }

        void OnMouseUp()
        {
            if (MissionContoller != null)
            {
                MissionContoller.OnMouseUp();
            }
        }
    }
}
