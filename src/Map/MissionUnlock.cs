/*
 * Coroutine that animates the flag passing from one mission to another. It starts close animations
 * on every mission without waiting for them and marks all flags hidden. If fromMission is given,
 * it opens that flag, holds 0.3 s, closes it, waits 0.5 s and hides it. Finally it shows and opens
 * the flag on toMisson. Either mission may be null.
 */
using System.Collections.Generic;
using System.Collections;
using Lib.Vis;
using UnityEngine;

namespace Map
{
    public class MissionUnlock : MonoBehaviour
    	{

        [SerializeField]
        private AnimationCurve animCurve;

        [SerializeField]
        private float duration;

        public IEnumerator Play(BaseMission fromMission, BaseMission toMisson, List<BaseMission> missions)
        {
            // Close all flags to make sure none of them is opened.
			missions.ForEach(x => StartCoroutine(x.PlayFlagCloseAnim(true)));
			missions.ForEach(x => x.SetFlagShown(false));

            if(fromMission != null)
            {
                yield return StartCoroutine(fromMission.PlayFlagOpenAnim(true));
				fromMission.SetFlagShown(true);

                yield return new WaitForSeconds(0.3f);

                yield return StartCoroutine(fromMission.PlayFlagCloseAnim(false));


                yield return new WaitForSeconds(0.5f);
				fromMission.SetFlagShown(false);

            }

            if(toMisson != null)
            {
				toMisson.SetFlagShown(true);
				yield return StartCoroutine(toMisson.PlayFlagOpenAnim(false));
            }
        }
    }
}
