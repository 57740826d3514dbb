/*
 * Draws one mission marker: icon color, scale, lock, tents, light rays, particles and stars,
 * chosen from the mission's state and type. Awake finds the named child objects and components
 * that every other method relies on. MissionController calls Set with the mission's param, which
 * records the type and then applies the state. Animations run on two animators: the marker's own,
 * for select, construct and deconstruct, and the lock's, for unlock. Animation events from the
 * clips come back through OnAnimEvent.
 */
using App.Db;
using Lib.Vis;
using System.Collections.Generic;
using UnityEngine;
using GameObjectExtensions = Lib.Vis.GameObjectExtensions;
using static App.Map.Def;

namespace App.Map
{
    public class MissionView : Core.MonoBehaviourGod
    {
        public Color LockedColor;
        public Color UnlockedColor;
        public Color FinishedColor;
        public Color BossColor;
        public Color MinorBossColor;
		public Color ArenaColor;

        /// <summary>
        /// Assigned to the animator right before each Select, Construct or Deconstruct trigger, so
        /// those triggers always run on this controller.
        /// </summary>
        public RuntimeAnimatorController animCtrl;
        public Transform CardTransform;
        /// <summary>
        /// Set by the arena form of MissionController.Init; SetState gives an arena ArenaColor and
        /// bossScale, but only when its type is neither Boss nor MinorBoss.
        /// </summary>
        public bool Arena;

        public float bossScale;
        public float minorBossScale;
        public float normalScale;


        public TextMesh NumberTm;
        public SpriteRenderer Icon;

        GameObject lightRays;
        GameObject lightRaysContainer;
        GameObject tents;
        GameObject number;
        List<GameObject> particles;
        Animator lockAnimator;
        MissionController controller;
        Animator animator;
        /// <summary>
        /// Copied from the param in Set before SetState reads it, so calling SetState alone uses
        /// the type from the last Set.
        /// </summary>
        MissionTypes missionType;

        /// <summary>
        /// The children named here must exist under this object, because the other methods use
        /// these references without null checks. The particles list always holds exactly two
        /// entries.
        /// </summary>
        protected override void Awake()
        {
            tents = gameObject.FindDeep("Tents");
            lightRaysContainer = gameObject.FindDeep("LightRaysContainer");
            lightRays = gameObject.FindDeep("LightRays");
            number = gameObject.FindDeep("Number");

            particles = new List<GameObject>(2);
            particles.Add(gameObject.FindDeep("Particles"));
            particles.Add(gameObject.FindDeep("Particles2"));

            animator = GetComponent<Animator>();
            lockAnimator = gameObject.FindDeep("MapLockContainer").GetComponent<Animator>();
            controller = gameObject.GetComponent<MissionController>();
        }

        /// <summary>
        /// The lock is shown first so that its animator is active when the Unlock trigger is set.
        /// </summary>
        public void PlayUnlock()
        {
            ShowLock(true);
            lockAnimator.SetTrigger("Unlock");
        }

        /// <summary>
        /// Light rays are hidden at once, while particles keep running until the clip sends
        /// DeconstructionFinished.
        /// </summary>
        public void PlayDeconstruct()
        {
            ShowLightRays(false);
            animator.runtimeAnimatorController = animCtrl;
            animator.SetTrigger("Deconstruct");
        }

        public void PlayConstruct()
        {
            animator.runtimeAnimatorController = animCtrl;
            animator.SetTrigger("Construct");
        }

        public void SetNumber(int number)
        {
            NumberTm.text = number.ToString();
        }

        private void ShowNumber(bool show)
        {
            number.SetActive(show);
        }

        private void ShowTents(bool show)
        {
            tents.SetActive(show);
        }

        private void ShowLightRays(bool show)
        {
            lightRays.SetActive(show);
            lightRaysContainer.SetActive(show);
        }

        public void ShowLock(bool show)
        {
            lockAnimator.gameObject.SetActive(show);
        }

        public Grid CardGrid()
        {
            return CardTransform.gameObject.GetComponent<Grid>();
        }

        /// <summary>
        /// Puts the card into the first grid cell with no children, shrinks it to a hundredth of
        /// its size and draws it one sorting order above the value SortingOrderOffsetLimits returns
        /// for this marker. Cards with a CardController use its map mode; any other object goes
        /// through the generic world-space display.
        /// </summary>
        public void AddCard(GameObject card, Camera camera)
        {
            var sortingLimits = Lib.Vis.Utils.SortingOrderOffsetLimits(gameObject);
            var grid = CardTransform.gameObject.GetComponent<Grid>();
            Transform firstFreeSlot = null;
            for (int i = 0; i < grid.GetCellCount(); i++)
            {
                if (grid.GetCell(i).transform.childCount == 0)
                {
                    firstFreeSlot = grid.GetCell(i).transform;
                    break;
                }
            }

            card.transform.parent = firstFreeSlot;
            card.transform.SetAsLastSibling();
            card.transform.localPosition = Vector3.zero;
            card.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

            var cardMono = card.GetComponent<Ui.CardController>();
            if (cardMono != null)
            {
                cardMono.SetToMapMode(camera, sortingLimits.Value + 1);
            }
            else
            {
                Lib.Vis.Utils.ShowInWorldSpace(card.gameObject, true, camera, sortingLimits.Value + 1);
            }
            Lib.Vis.Utils.SetLayer(card.gameObject, "Default");
        }

        private void ShowParticles(bool show)
        {
            for (int i = 0; i < particles.Count; i++)
            {
                ParticleSystem ps = particles[i].GetComponent<ParticleSystem>();
                if (show)
                {
                    ps.Play();
                }
                else
                {
                    ps.Stop();
                }
            }
        }

        /// <summary>
        /// Stars belong to the controller's StarController, not to this view.
        /// </summary>
        public void ShowStars(bool show)
        {
            controller.StarController.SetVisible(show);
        }

        public void SetLockedVisual()
        {
           Icon.color = LockedColor;
           ShowLock(true);
           ShowStars(false);
        }
        public void SetUnlockedVisual()
        {
            Icon.color = UnlockedColor;
            ShowLock(false);
            ShowStars(false);
        }
        public void SetFinishedVisual()
        {
            Icon.color = FinishedColor;
            ShowLock(false);
            ShowStars(true);
        }

        /// <summary>
        /// The Select trigger fires only when selecting and when an animator exists; deselecting
        /// turns tents, particles and light rays off without animating.
        /// </summary>
        public void SetInitalSelection(bool select)
        {
            ShowTents(select);
            if (select && animator != null)
            {
                animator.runtimeAnimatorController = animCtrl;
                animator.SetTrigger("Select");
            }
            ShowParticles(select);
            ShowLightRays(select);
        }

        /// <summary>
        /// Unlike the initial selection, this touches neither particles nor the animator.
        /// </summary>
        public void SetRuntimeSelection(bool selected)
        {
            ShowTents(selected);
            ShowLightRays(selected);
        }

        /// <summary>
        /// The state picks color, lock and stars first; the type then can override color and scale.
        /// A finished boss, for example, gets FinishedColor and stars, then BossColor and
        /// bossScale, so stars stay visible under the boss color. States other than these three
        /// leave color, lock and stars as they were.
        /// </summary>
        public void SetState(MissionState state)
        {
            if (state == MissionState.Locked)
            {
                SetLockedVisual();
            }
            else if (state == MissionState.Unlocked)
            {
                SetUnlockedVisual();
            }
            else if (state == MissionState.Finished)
            {
                SetFinishedVisual();
            }

            float finalScale = missionType == MissionTypes.Boss ? bossScale : normalScale;
            transform.localScale = new Vector3(finalScale, finalScale, 1);

            // Precedence is Boss, then MinorBoss, then Arena, then normal; each branch sets the
            // final scale.
            if (missionType == MissionTypes.Boss)
            {
                Icon.color = BossColor;
                transform.localScale = new Vector3(bossScale, bossScale, 1);
            }
            else if (missionType == MissionTypes.MinorBoss)
            {
                Icon.color = MinorBossColor;
                transform.localScale = new Vector3(minorBossScale, minorBossScale, 1);
            }
            else if (Arena)
            {
                Icon.color = ArenaColor;
                transform.localScale = new Vector3(bossScale, bossScale, 1);
            }
            else
            {
                transform.localScale = new Vector3(normalScale, normalScale, 1);
            }
        }

        /// <summary>
        /// Each frame the friend photo is told whether the lock or the tents are visible, so its
        /// placement follows them.
        /// </summary>
        public void Update()
        {
            controller.FriendPhoto.SetPosition(lockAnimator.gameObject.activeSelf || tents.activeSelf);
        }

        public void Set(MissionParam param)
        {
            missionType = param.Type;
            SetState(param.State);
        }

        /// <summary>
        /// Event names come from the animation clips; any name not listed here is ignored.
        /// ConstructionStarted brings back the tents and light rays that deconstruction removed.
        /// </summary>
        public void OnAnimEvent(string name)
        {
            if (name == "DeconstructionFinished")
            {
                ShowParticles(false);
            }
            else if(name == "ConstructionStarted")
            {
                ShowTents(true);
                ShowLightRays(true);
            }
            else if (name == "ConstructionFinished")
            {
                //do nothing
            }
            else if (name == "IdleBump")
            {
                Root.Instance.Sound.PlaySfx("MapTentBump");
            }
        }
    }
}
