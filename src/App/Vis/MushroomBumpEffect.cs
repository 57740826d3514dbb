/*
 * Makes the object pop up from zero scale and then bump at intervals. After StartDelay it tweens
 * up to its original X and Y scale. Each finished grow schedules a short squash after
 * LoopBumpDelay, and the squash grows it back, so the cycle repeats.
 */
using UnityEngine;

namespace App.Vis
{
    public class MushroomBumpEffect : MonoBehaviour
    {
        public float StartDelay = 3;
        public float LoopBumpDelay = 8;
        public float GrowUpDuration = 0.7f;
        public LeanTweenType TweenType = LeanTweenType.easeOutBack;
        private Vector3 originalScale;

        private void Start()
        {
            originalScale = transform.localScale;
            transform.localScale = Vector3.zero;

            // When a BattleSession exists, the start delay begins only after its load finishes;
            // otherwise it begins at once.
            var session = FindObjectOfType<BattleSession>();
            if (session != null)
            {
                session.LoadFinishAction += () =>
                {
                    Invoke("GrowUp", StartDelay);
                };
            }
            else
            {
                Invoke("GrowUp", StartDelay);
            }
        }

        void GrowUp()
        {

            LeanTween.scale(gameObject, new Vector3(originalScale.x, originalScale.y, 1), GrowUpDuration).
                setEase(TweenType).setOnComplete(OnComplete);
        }

        private void BumpDown()
        {
            // Squashes the height by 0.3 in 0.1 s, so a Y scale of 1 goes to 0.7. Z scale is
            // forced to 1 both here and when growing.
            LeanTween.scale(gameObject, new Vector3(originalScale.x, originalScale.y-0.3f, 1), 0.1f).
                 setOnComplete(GrowUp);
        }

        private void OnComplete()
        {
            // A LoopBumpDelay of zero or less stops the loop after the first grow.
            if (LoopBumpDelay > 0)
            {
                Invoke("BumpDown", LoopBumpDelay);
            }
        }
    }
}
