/*
 * An empty component that EpisodeController looks up in Awake.
 */
using UnityEngine;
using Core;

namespace App.Map
{
    public class EpisodeView : MonoBehaviourGod
    {
    }
}
