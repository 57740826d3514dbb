/*
 * Positions its object at the given point minus pivotPos; for example, (5,0,0) and (1,2,0) give
 * (4,-2,0).
 */
using UnityEngine;
using Core;

namespace App.Vis.Library
{
    public class Pivot : MonoBehaviourGod 
    {
        public Vector3 pivotPos;

        public void SetPosition(Vector3 pos)
        {
            transform.position = new Vector3(pos.x, pos.y, pos.z) - pivotPos;
        }        
    }
}
