/*
 * Moves the selection flag to the chosen mission. If another mission shows the flag, it starts
 * that flag's close, waits 0.3 s and hides it. It then shows and opens the target's flag and waits
 * 0.3 s. Nothing happens when the target already has the flag. Find returns the first flagged
 * mission.
 */
using System.Collections;
using System.Collections.Generic;
using Lib.Vis;
using UnityEngine;

namespace Map
{
    public class SelectNewMission : MonoBehaviour
    {
        public SelectNewMission()
        {

        }

        public IEnumerator Play(BaseMission missionToSelect, List<BaseMission> missions)
        {
			BaseMission missionWithFlag = missions.Find(x => x.IsFlagShown());

			if(missionWithFlag != missionToSelect)
            {
	            if(missionWithFlag != null)
	            {
					// The close animation is not awaited; the fixed 0.3 s wait stands in for it.
					StartCoroutine(missionWithFlag.PlayFlagCloseAnim(false));
					yield return new WaitForSeconds(0.3f);
					missionWithFlag.SetFlagShown(false);
				}

                missionToSelect.SetFlagShown (true);
				yield return StartCoroutine(missionToSelect.PlayFlagOpenAnim(false));
                yield return new WaitForSeconds(0.3f);
            }
		}
    }
}
