/*
 * Holds a list of episode controllers and has no behaviour of its own.
 */
using Core;
using System.Collections.Generic;

namespace App.Map
{
    public class EpisodeList : MonoBehaviourGod
    {
        public List<EpisodeController> Episodes;
    }
}
