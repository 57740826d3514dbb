/*
 * Coroutines that wait the given number of seconds and then play one named sound effect. They only
 * run when started through StartCoroutine, as the reward controller does.
 */
using System.Collections;
using UnityEngine;

namespace App.Ui
{
    public static class ChestRewardSfx
    {
        public static IEnumerator PlayChestOpen(float delay)
        {
            yield return new WaitForSeconds(delay);
            Root.Instance.Sound.PlaySfx("ChestOpen");
        }

        public static IEnumerator PlayChestImpact(float delay)
        {
            yield return new WaitForSeconds(delay);
            Root.Instance.Sound.PlaySfx("ChestImpact");
        }

        public static IEnumerator PlayCardRelease(float delay)
        {
            yield return new WaitForSeconds(delay);
            Root.Instance.Sound.PlaySfx("ChestItemReveal");
        }
    }
}
