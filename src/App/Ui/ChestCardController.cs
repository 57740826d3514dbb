/*
 * Drives one reward card in the chest window: it stores the card's id, count and type, and slides
 * the card in from a start anchor. It also starts the reveal animations. Init wires the card's
 * animation helper so that the end of the show animation calls RevealCard, which subclasses
 * override. New cards take a different path: Init swaps in a separate animator controller, and
 * ShowNew waits two seconds and fires the drop trigger before the slide. StartAnimPos must be set
 * before Show or ShowNew runs, because both read its position.
 */
using System.Collections;
using Lib.Ui;
using UnityEngine;

namespace App.Ui
{
    /// <summary>
    /// Base controller for chest reward cards; ItemChestCardController and UnitChestCardController
    /// subclass it and supply the visible reveal.
    /// </summary>
    public class ChestCardController : Controller
    {
        public enum CardType
        {
            SC,
            XP,
            HC,
            UNIT,
            TROPHY,
            ARENA
        }

        [SerializeField]
        private Transform cardGo;

        [SerializeField]
        private Animator animator;

        /// <summary>
        /// Optional; ShowNew skips the rays trigger when this is not assigned.
        /// </summary>
        [SerializeField]
        private Animator newCardLightraysAimator;

        [SerializeField]
        protected AnimationHelpController animHelpCntr;

        /// <summary>
        /// Replaces the animator's controller in Init only when the card is new, so new cards play
        /// the "NewCardDrop" sequence.
        /// </summary>
        [SerializeField]
        private RuntimeAnimatorController newCardAnimatorCntr;

        private ChestCardView chestCardView;

        public RectTransform StartAnimPos { get; set; }

        /// <summary>
        /// Chosen once in Init; it decides whether Show or ShowNew runs and which reveal effect
        /// subclasses play.
        /// </summary>
        public bool IsNewCard { get; private set; }

        public CardType Type { get; private set; }

        public string Id { get; private set; }

        public int Count { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            chestCardView = GetComponent<ChestCardView>();
        }

        /// <summary>
        /// The animator swap happens only for new cards, so a pooled or reused card that was new
        /// keeps the new-card controller. Setting OnAnimEnd with "=" replaces any earlier handler
        /// rather than adding one.
        /// </summary>
        public virtual void Init(string id, int count, bool isNewCard)
        {
            Id = id;
            Count = count;
            IsNewCard = isNewCard;
            if (isNewCard)
            {
                animator.runtimeAnimatorController = newCardAnimatorCntr;
            }
            animHelpCntr.OnAnimEnd = RevealCard;
        }

        public void SetType(CardType type)
        {
            Type = type;
        }

        public virtual void Hide()
        {
            chestCardView.Show(false);
        }

        public void Show()
        {
            // Converts the start anchor's world position with InverseTransformPoint and assigns
            // the result as the card's local position before it becomes visible.
            cardGo.localPosition = cardGo.InverseTransformPoint(StartAnimPos.position);
            chestCardView.Show(true);
            // Slides for 0.3 seconds toward this controller's own world position; only the x
            // offset is applied inside MoveInternalCoroutine.
            StartCoroutine(MoveInternalCoroutine(transform.position, 0.3f));
            Context.SoundManager.PlaySfx("ChestItemReveal");
        }

        /// <summary>
        /// Same placement as Show, but it waits 2 seconds before firing "NewCardDrop" and the
        /// optional rays, then starts the slide.
        /// </summary>
        public IEnumerator ShowNew()
        {
            cardGo.localPosition = cardGo.InverseTransformPoint(StartAnimPos.position);
            chestCardView.Show(true);
            Context.SoundManager.PlaySfx("ChestItemReveal");
            yield return new WaitForSeconds(2f);            
            animator.SetTrigger("NewCardDrop");
			if (newCardLightraysAimator != null)
            {
				newCardLightraysAimator.SetTrigger("RaysOut");
			}
            StartCoroutine(MoveInternalCoroutine(transform.position, 0.3f));
        }

        /// <summary>
        /// Linear interpolation over real game time. With time = 0.3, after 0.15 s t = 0.5 and the
        /// card sits halfway along x. Clamping t to 1 makes the last frame land exactly on the
        /// destination x before the loop exits.
        /// </summary>
        private IEnumerator MoveInternalCoroutine(Vector3 dstWPos, float time)
        {
            var startTime = Time.time;
            var originalWPos = cardGo.position;
            // Only x follows the destination. z movement is dropped and y stays at the start
            // height.
            var dir = dstWPos - originalWPos;
            dir.z = 0;
            dir.y = 0;

            while (true)
            {
                var t = Mathf.Min((Time.time - startTime) / time, 1);
                cardGo.position = originalWPos + t * dir;
                if (t == 1)
                {
                    break;
                }

                yield return 0;
            }
        }

        /// <summary>
        /// Hook that the animation end calls (wired in Init); empty here so subclasses decide what
        /// a reveal shows.
        /// </summary>
        public virtual void RevealCard()
        {
        }

        /// <summary>
        /// Invoke calls Show by its name string after startTime seconds, so renaming Show silently
        /// breaks this call. The callback is ignored here; only UnitChestCardController uses it.
        /// </summary>
        public virtual void PlayShowAnim(float startTime, System.Action<int> OnNewCardDrop = null)
        {
            Invoke("Show", startTime);
        }
    }
}
