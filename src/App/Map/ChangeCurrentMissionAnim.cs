/*
 * Moves the map's current mission from one mission to another as an animation. Play announces the
 * start, disables the map, selects toMission, deconstructs fromMission when there is one,
 * constructs toMission, then re-enables the map and announces the finish; it yields Unity waits,
 * so it runs as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using App.Db;
using UnityEngine;

namespace App.Map {
    public class ChangeCurrentMissionAnim {
        public IEnumerator Play(Map map, MissionController fromMission, MissionController toMission) {
            if (map.PreferredAnimationStarted != null) {
                map.PreferredAnimationStarted("ChangeCurrentMission");
            }

            // Enabled is set back only after the last wait, so stopping the coroutine early leaves
            // the map disabled.
            map.Enabled = false;
            map.SetMissionSelected(toMission.Id, true, true);

            // fromMission may be null, for example when nothing was selected before, and then the
            // deconstruct step is skipped.
            if (fromMission != null) {
                Root.Instance.Sound.PlaySfx("MapDeconstruction");
                yield return Root.Instance.StartCoroutine(fromMission.PlayDeconstructAnimCoroutine());
                yield return new WaitForSeconds(0.3f);
            }

            Root.Instance.Sound.PlaySfx("MapConstruction");
            yield return Root.Instance.StartCoroutine(toMission.PlayConstructAnimCoroutine());
            yield return new WaitForSeconds(0.5f);

            map.Enabled = true;

            if (map.PreferredAnimationFinished != null) {
                map.PreferredAnimationFinished("ChangeCurrentMission");
            }
        }
    }
}
