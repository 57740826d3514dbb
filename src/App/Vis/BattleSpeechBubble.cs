/*
 * Shows a timed speech bubble attached to a battle object and keeps it on screen. Init parents it
 * at the target's origin and records the target's world position once. Show sets the text,
 * computes an end time in battle milliseconds and mirrors the bubble when the speaker side
 * changes. Each Update measures the bubble's outer edge in the battle camera viewport, pins it to
 * the screen border or snaps it back onto its parent, then destroys the object once battle time
 * passes the end time. Show must run before the first Update, since Update reads the battle
 * session.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace App.Vis
{
    public class BattleSpeechBubble : MonoBehaviour
    {
        private int endTime;
        private IBattleSession battleSession;

        [SerializeField]
        private TextMeshPro lblText;
        [SerializeField]
        private SpriteRenderer bubble;
        [SerializeField]
        private SpriteRenderer cock;

        private Vector3 defaultPosition;
        /// <summary>
        /// Starts true, matching an unmirrored bubble; SetSide runs only on a change, so the scale
        /// is flipped once per switch.
        /// </summary>
        private bool isPlayer = true;

        public void Init(Transform parent)
        {
            transform.SetParent(parent);
            transform.localPosition = Vector3.zero;

            defaultPosition = parent.position;
        }

        public void Show(string txt, int duration, IBattleSession battleSession, bool isPlayer = true)
        {
            this.battleSession = battleSession;
            lblText.text = txt;
            // duration is in seconds; showing for 3 seconds at elapsed 12000 gives endTime 15000.
            this.endTime = battleSession.BattleScheduler.BattleElapsedTime() + (duration * 1000); //stored in miliseconds
            if(this.isPlayer != isPlayer)
            {
                SetSide(isPlayer);
            }
        }

        private void SetSide(bool isPlayer)
        {
            this.isPlayer = isPlayer;

            // Multiplying x scale by -1 mirrors it, and a later call with the other side restores
            // the original sign; the label's own x scale is flipped along with the bubble's.
            float side = isPlayer ? 1 : -1;

            Vector3 vec = transform.localScale;
            vec.x = vec.x * side;
            transform.localScale = vec;

            vec = lblText.transform.localScale;
            vec.x = vec.x * side;
            lblText.transform.localScale = vec;
        }

        private void Update()
        {
            var battleCamera = battleSession.BattleVisual.Context.BattleEnv.BattleCamera.Main;

            if (isPlayer)
            {
                // The player's bubble extends left, so its outer edge is the position minus the
                // bubble and cock half-widths; the same offset is applied to the recorded default
                // position for comparison.
                var pos = transform.position;
                pos.x -= bubble.bounds.extents.x + cock.bounds.extents.x;

                var defaultPos = defaultPosition;
                defaultPos.x -= bubble.bounds.extents.x + cock.bounds.extents.x;

                var viewPointPos = battleCamera.WorldToViewportPoint(pos);
                var viewPointDefaultPos = battleCamera.WorldToViewportPoint(defaultPos);

                // Pinning moves the edge to viewport x 0, converts back to world space and adds
                // the half-widths back so the edge sits on the border.
                if (viewPointPos.x < 0 || viewPointPos.x > viewPointDefaultPos.x)
                {
                    viewPointPos.x = 0;
                    var clampedPos = battleCamera.ViewportToWorldPoint(viewPointPos);
                    clampedPos.x += bubble.bounds.extents.x + cock.bounds.extents.x;
                    transform.position = clampedPos;
                }
                else if (viewPointPos.x >= 0 && viewPointPos.x < viewPointDefaultPos.x)
                {
                    // An edge inside the view and left of the default edge returns the bubble to
                    // its parent's origin.
                    transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                // Mirror of the player case: the outer edge lies to the right and is pinned to
                // viewport x 1.
                var pos = transform.position;
                pos.x += bubble.bounds.extents.x + cock.bounds.extents.x;

                var defaultPos = defaultPosition;
                defaultPos.x += bubble.bounds.extents.x + cock.bounds.extents.x;

                var viewPointPos = battleCamera.WorldToViewportPoint(pos);
                var viewPointDefaultPos = battleCamera.WorldToViewportPoint(defaultPos);
   
                if (viewPointPos.x > 1 || viewPointPos.x < viewPointDefaultPos.x)
                {
                    viewPointPos.x = 1;
                    var clampedPos = battleCamera.ViewportToWorldPoint(viewPointPos);
                    clampedPos.x -= bubble.bounds.extents.x + cock.bounds.extents.x;
                    transform.position = clampedPos;
                }
                else if (viewPointPos.x <= 1 && viewPointPos.x > viewPointDefaultPos.x)
                {
                    transform.localPosition = Vector3.zero;
                }
            }

            // The bubble destroys itself once elapsed battle time exceeds endTime.
            if (battleSession.BattleScheduler.BattleElapsedTime() > this.endTime)
            {
                Destroy(this.gameObject);
            }            
        }
    }
}
