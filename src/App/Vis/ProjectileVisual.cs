/*
 * Drives a projectile's on-screen behaviour for four trajectory kinds. Init fixes the start and
 * end points, picks a ballistic arc height from the launch direction, or initialises Beam children
 * toward the target. ModifyPositionY supplies the arc's y for a given x. Each frame, Update hides
 * children until the projectile passes attackPosX, turns it toward its travel direction and
 * measures speedX. After SwitchToManualMode, Update instead moves the projectile itself at that
 * last measured speed until it passes end.x, then reports it destroyed. FreeInPool activates or
 * parks the object for pooling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Battle.Components;

namespace App.Vis
{
    public class ProjectileVisual : Visual
    {
        public enum TrajectoryType
        {
            Balistic,
            Straight,
            Beam,
            SnakeBomb
        }

        /// <summary>
        /// Peak extra height of a ballistic arc above the straight start-to-end line.
        /// </summary>
        private const float maxHeight = 2f;
        /// <summary>
        /// Recomputed in Init for each shot from the launch direction.
        /// </summary>
        private float height = maxHeight;

        public TrajectoryType Trajectory;
        /// <summary>
        /// Measured from frame-to-frame movement outside manual mode; in manual mode it is the
        /// velocity the projectile keeps moving at.
        /// </summary>
        [NonSerialized]
        public float speedX;
        [NonSerialized]
        public bool manualMode;
        [NonSerialized]
        public Visual Owner;
        [NonSerialized]
        public Visual Target;

        private Vector2 start;
        private Vector2 end;
        /// <summary>
        /// x position the projectile must pass before its children become visible.
        /// </summary>
        private float attackPosX;
        private List<Transform> children;
        /// <summary>
        /// Caches the last applied visibility so children are only toggled when it changes.
        /// </summary>
        private bool visibleFlag = false;
        private Vector3 lastPos;

        public override bool FreeInPool
        {
            get
            {
                return freeInPool;
            }
            set
            {
                freeInPool = value;
                // A pooled-free projectile is inactive and parented under the container; a taken
                // one is active and detached to the scene root.
                this.gameObject.SetActive(!freeInPool);
                if (freeInPool)
                {
                    this.transform.SetParent(ContainerTransform);
                    IsActive = false;
                }
                else
                {
                    IsActive = true;
                    transform.SetParent(null);
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            children = new List<Transform>();
            for ( int i = 0; i < transform.childCount; i++ )
                children.Add(transform.GetChild(i));


            // Beams stay visible from the start; other kinds stay hidden until they pass
            // attackPosX.
            if ( Trajectory != TrajectoryType.Beam )
                SetVisible(false, true);
        }

        private void SetVisible(bool visible, bool force)
        {
            // force bypasses the cache for callers where children's real state may not match
            // visibleFlag.
            if (force || visibleFlag != visible)
            {
                children.ForEach(x => x.gameObject.SetActive(visible));
                visibleFlag = visible;
            }
        }

        public override void SetTeam(CombatSide side)
        {
            Side = side;
        }

        public override float ModifyPositionY(float pivotX)
        {
            if (Trajectory == TrajectoryType.Balistic)
            {
                // progress runs 0 at start.x to 1 at end.x. For start.x 0, end.x 10, pivotX 5:
                // progress 0.5, sin(pi/2) is 1, so y is the linear midpoint plus the full height.
                // At both ends the sine is 0, so the arc meets the endpoints.
                float progress = (pivotX - start.x) / (end.x - start.x);
                float heightAdd = (float)Math.Sin(progress * Mathf.PI) * height;
                return start.y + (end.y - start.y) * progress + heightAdd;
            }
            return this.transform.position.y;
        }

        private void ModifyRotation()
        {
            // Skips rotating when the projectile barely moved, since a near-zero look direction
            // gives no usable heading.
            if ((lastPos - transform.position).sqrMagnitude > 0.001f)
                this.transform.rotation = Quaternion.LookRotation(this.transform.position - lastPos);
        }

        public void Init(Vector2 start, Vector2 end, float attackPosX, Vector3 direction, Visual owner = null, Visual target = null)
        {
            Owner = owner;
            Target = target;
            this.start = start;
            this.end = end;
            this.attackPosX = attackPosX;

            //Set start pos
            var position = transform.position;
            position.x = start.x;
            position.y = start.y;
            transform.position = position;
            lastPos = transform.position;

            if (Trajectory == TrajectoryType.Balistic)
            {
                // Mirrors the direction to point right, so shots from either side get the same
                // arc. The angle from the right axis is then signed by y.
                direction.x = Math.Abs(direction.x);
                float angle = Vector3.Angle(Vector3.right, direction);
                angle *= (direction.y < 0) ? -1 : 1;
                // Angles above 45 degrees give the full height and angles below -45 give a flat
                // path. Between them height rises linearly and scales with direction length:
                // direction (1,0) gives angle 0, so (0+45)/90*2 = 1.
                if (angle > 45f)
                {
                    height = maxHeight;
                }
                else if (angle < -45f)
                {
                    height = 0f;
                }
                else
                {
                    height = (angle + 45f) / 90f * maxHeight;
                    height *= direction.magnitude;
                }
            }
            else if (Trajectory == TrajectoryType.Beam)
            {
                Beam beam = null;
                for ( int i = 0; i < transform.childCount; i++ )
                {
                    beam = transform.GetChild(i).gameObject.GetComponent<Beam>();
                    if ( beam != null )
                    {
                        // Beam projectiles need both owner and target, despite their null
                        // defaults.
                        beam.Init(owner.Poi(Defs.Poi.Attack), target, target.Position);
                    }                    
                }

                // Beams face right for the player side and left for any other side.
                transform.rotation = Quaternion.LookRotation(Side == CombatSide.Player ? Vector3.right : Vector3.left);
            }

            //Hide children
            if (Trajectory == TrajectoryType.Balistic || Trajectory == TrajectoryType.Straight)
                SetVisible(false, true);

            // A trail is attached only when both trail anchor points exist on this visual.
            if (Poi("Trail") != null && Poi("TrailEnd") != null)
                Addons.ProjectileTrail.Add(this, context);
        }

        protected override void Update()
        {
            if ( manualMode )
            {                
                this.Position += Time.deltaTime * speedX;
                // Stops once end.x is reached or passed in the direction of travel. The early
                // return skips the visibility and speed updates for this frame.
                if ( (this.Position >= end.x && speedX > 0) || (this.Position <= end.x && speedX < 0) )
                {
                    context.BattleVis.BattleHandler.OnEntityDestroyed(this);
                    return;
                }
            }

            //Update position & rotation
            if (Trajectory != TrajectoryType.Beam)
            {
                // Player shots travel toward larger x, so they become visible once beyond
                // attackPosX; other sides use the reverse test.
                bool shouldBeVisible = (Side == CombatSide.Player ? Position > attackPosX : Position < attackPosX);
                SetVisible(shouldBeVisible, false);

                ModifyRotation();

                // Speed comes from the actual x change since the last frame, so manual mode
                // continues at the projectile's last speed.
                speedX = (transform.position.x - lastPos.x) / Time.deltaTime;
                lastPos = transform.position;
            }
        }

        public override void Reset()
        {
            // The trail addon is removed and destroyed before the base reset, so a reused
            // projectile starts without the old trail.
            var trail = GetAddon<Addons.ProjectileTrail>();
            if ( trail != null )
            {
                RemoveAddon<Addons.ProjectileTrail>();
                Destroy(trail.gameObject);
            }
            base.Reset();
        }

        public override void Destroy()
        {
            // The impact sound plays before the base destruction runs.
            context.BattleVis.SoundHandler.OnImpact(this);
            base.Destroy();
        }

        public void SwitchToManualMode()
        {
            manualMode = true;
        }
    }
}
