/*
 * Shows its game object only while a given value lies within the inclusive range From to To.
 */
using App.Vis;
using Core;
using UnityEngine;
using App.Vis.Eff;

namespace App.Vis
{
    public class ActiveLimit : MonoBehaviourGod
    {
        public int From;
        public int To;

        public void Actualize(int value)
        {
            gameObject.SetActive(value >= From && value <= To);
        }
    }
}
