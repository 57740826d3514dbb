/*
 * Drives the on-screen side of a battle object (unit, character or projectile) in Unity. Awake
 * runs the parameterless Init, which builds the lists, the sprite data, the pivot, the shadow and
 * the runtime anchor points; Init(Context) must come after it, because it binds the battle
 * context, hooks effect callbacks, adds per-type addons and creates health-driven reactors. The
 * Position setters turn a logical pivot position into a transform position, following a spline
 * when SetPath was called. Animation events and animator state callbacks are forwarded to a
 * VisualHandler. Destroy either resets the object and parks it in its pool or destroys the
 * GameObject.
 */
using App.Battle;
using App.Battle.Components;
using App.Vis.Addons;
using App.Vis.Eff;
using Core;
using Lib.Vis;
using UnityEngine;
using System.Collections.Generic;
using Lib.Res;
using System;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace App.Vis
{
    public class Visual : MonoBehaviourGod, IVisualUnit, IEffectHandler, IVisualEffectHandler, IPoolable
    {
        /// <summary>
        /// Pair of transforms used as a direction vector: StartEffectOnVisual takes poiTo minus
        /// poiFrom. PoiVec matches preset variants on the poiTo name and plain names on the poiFrom
        /// name.
        /// </summary>
        [Serializable]
        public class PoiVec2
        {
            public Transform poiFrom;
            public Transform poiTo;
        }

        /// <summary>
        /// Box sizes before scaling; Box multiplies Width and Height by the transform's localScale.
        /// Init also uses Height to place runtime anchors above the center.
        /// </summary>
        [Serializable]
        public class BBoxDef
        {
            public float Width;
            public float Height;
            public float OffsetX;
            public float OffsetY;
        }

        /// <summary>
        /// Set by SetPath. While present, ModifyPositionY samples Spline at the pivot x and adds
        /// OffsetY instead of keeping the stored y.
        /// </summary>
        private class Path
        {
            public Spline Spline;
            public float PathLength;
            public float OffsetY;
        }

        /// <summary>
        /// Box returns one shared instance that it overwrites on every call, so a reference kept
        /// from an earlier call changes with the next call.
        /// </summary>
        public class BBox
        {
            public Vector2 Center;
            public Vector2 Size;
            public float Area { get { return Size.x * Size.y; } }
        }

        public enum VisType
        {
            Unit,
            Character,
            Projectile,
        }

        private Path path;
        public Action<VisualEffectParam> AnimStartEffect;
        public Action<VisualEffectParam> AnimEndEffect;
        public Action<Visual> OnVisualDamaged;
        public Action<Visual> OnVisualDestroyed;
        public Action<Visual, float> OnVisualHit;
        public Action<Visual, string> AnimatorTriggerAction;
        public Action<Visual> BecameVisibleAction;
        public Action<Visual> BecameInvisibleAction;

        private BBox bbox = new BBox();

        public List<Transform> Pois;
        public Visual.VisType Type;
        public bool UseHealthBar;
        public bool ExtraBig;

        public bool KeepBBOXAnimated;
        public Visual.BBoxDef BoxDef;
        public Visual.BBoxDef UiBoxDef;
        public bool UseUiBoxDef;
        public List<PoiVec2> PoisVec;

        public Context context;
        /// <summary>
        /// Logical world position of the pivot; the Position and PositionY setters derive
        /// transform.position from it by subtracting pivotOffset.
        /// </summary>
        protected Vector3 pivotPos;
        /// <summary>
        /// Measured once in Init; when KeepBBOXAnimated is set, LateUpdate uses it to keep the
        /// center anchor the same distance from the animated head.
        /// </summary>
        protected Vector3 centerToHeadOffset;
        protected bool freeInPool;
        private Transform pivotTransform;
        /// <summary>
        /// World offset of the pivot anchor from the root. It is zero when no pivot anchor exists
        /// and pivotTransform is the root itself.
        /// </summary>
        protected Vector3 pivotOffset { get { return pivotTransform.position - transform.position; } }

        private VisualHandler handler;

        public bool DrawGizmos = true;

        public int Id { get; set; }
        public int Health { get; set; }
        public int MaxHealth { get; set; }
        public bool UsingPoolSystem { get; set; }
        public Transform ContainerTransform { get; set; }
        public int Stars { get; set; }

        public List<string> RegisteredEffects { get; private set; }

        public List<Addon> AddonList { get; private set; }
        public string AnimatorTrigger { get; private set; }
        public float PositionYOffset { get; set; }

        private GameObject shadowGo;
        public GameObject ShadowGo { get { return shadowGo; } }
        private float dShadowDistance;
        private Transform unitMovingPoint;
        private Transform unitContainer;
        private Vector3 originalShadowScale;

        public bool NoAnimCulling = true;
        public Animator Animator { get; private set; }
        public CombatSide Side { get; protected set; }
        public Prototype Prototype { get; set; }
        public CommonSpriteData CommonReset { get; private set; }
        public bool IsActive { get; protected set; }
        public int SortingOrder { get; set; }

        /// <summary>
        /// Setting true hides the object, parents it under ContainerTransform and marks it
        /// inactive. Setting false shows it, marks it active and detaches it to the scene root.
        /// </summary>
        public virtual bool FreeInPool
        {
            get { return freeInPool; }
            set
            {
                freeInPool = value;
                gameObject.SetActive(!freeInPool);
                if (freeInPool)
                {
                    transform.SetParent(ContainerTransform);
                    IsActive = false;
                }
                else
                {
                    IsActive = true;
                    transform.SetParent(null);
                }
            }
        }

        public List<IValueChangeReactor> ValueChangeReactors { get; set; }

        public void RegisterStatusEffect(string effectId)
        {
            this.RegisteredEffects.Add(effectId);
        }

        public void UnregisterStatusEffect(string effectId)
        {
            this.RegisteredEffects.Remove(effectId);
        }

        public T GetAddon<T>() where T : Addon
        {
            // Compares exact runtime types, so an addon of a subclass of T is not found; returns
            // null when nothing matches.
            return this.AddonList.Find(x => x.GetType() == typeof(T)) as T;
        }

        public void InsertAddon(Addon addon)
        {
            this.AddonList.Add(addon);
        }

        public void RemoveAddon<T>() where T : Addon
        {
            // Removes only the first addon whose exact type is T; does nothing when there is none.
            int index = this.AddonList.FindIndex(x => x.GetType() == typeof(T));
            if (index >= 0)
                this.AddonList.RemoveAt(index);
        }

        public void SetPath(Spline spline, float pathLength, float offsetY)
        {
            this.path = new Path() { Spline = spline, PathLength = pathLength, OffsetY = offsetY };
        }

        #region Init
        /// <summary>
        /// Needs the parameterless Init (run from Awake) to have created the lists first, and needs
        /// Prototype to be set, because InitValueChangeReactors reads it. The pivot is looked up
        /// again here in case anchors changed after Awake.
        /// </summary>
        public void Init(Context context)
        {
            pivotTransform = (Pois != null && Poi("pivot") != null) ? Poi("pivot") : transform;

            this.context = context;

            // Must follow the context assignment, since SetAnimatorSpeed reads
            // context.BattleSession for the battle speed coefficient.
            SetAnimatorSpeed(1f);

            // These subscriptions are undone in Destroy.
            AnimStartEffect += context.Effects.OnAnimStartEffect;
            AnimEndEffect += context.Effects.OnAnimEndEffect;
            if (Type == VisType.Unit)
            {
                Bar.Add(this, context, this.Type == VisType.Unit);
            }
            // Units get animator culling only when NoAnimCulling is false, plus visibility and
            // color filter addons; characters get visibility and color filter only; projectiles
            // get none.
            if (Type == VisType.Unit)
            {
                if (!NoAnimCulling)
                    AnimatorCulling.Add(this, context);
                VisibilityComponent.Add(this, context);
                ColorFilterAddon.Add(this, context);
            }
            else if (Type == VisType.Character)
            {
                VisibilityComponent.Add(this, context);
                ColorFilterAddon.Add(this, context);
            }

            InitValueChangeReactors();
        }

        /// <summary>
        /// Rebuilds the health-driven reactors so that a pooled visual that is initialised again
        /// holds one instance of each, seeded with the current health percentage.
        /// </summary>
        private void InitValueChangeReactors()
        {
            // Destruction Component
            if (this.Prototype.DestructionComponent != null)
            {
                // remove if something already exists
                var existing = this.gameObject.transform.GetComponentInChildren<DestructionComponent>();
                // A destruction child left from an earlier Init is dropped from the reactor list
                // and destroyed before the prototype's copy is created.
                if (existing != null)
                {
                    this.ValueChangeReactors.Remove(existing);
                    GameObject.Destroy(existing.gameObject);
                }

                // Instantiates the prototype's destruction prefab through the resource manager and
                // parents it to this visual, so a later Init can find and replace it.
                existing = this.context.ResourceManager.Instantiate(this.Prototype.DestructionComponent.gameObject, true).GetComponent<DestructionComponent>();
                existing.transform.SetParent(this.gameObject.transform);
                this.ValueChangeReactors.Add(existing);

                existing.Init(this.HealthInPercentage(), this, this.context.Effects);

            }

            // Replaces any ActiveLimitRoot left from an earlier Init with a new one.
            var oldRo = this.gameObject.GetComponent<ActiveLimitRoot>();
            if (oldRo != null)
            {
                this.ValueChangeReactors.Remove(oldRo);
                Object.Destroy(oldRo);
            }
            var ro = this.gameObject.AddComponent<ActiveLimitRoot>();
            // Seeded with the same health percentage as the destruction component.
            ro.Init(this.HealthInPercentage(), this, this.context.Effects);
            this.ValueChangeReactors.Add(ro);
        }
        #endregion Init

        #region Destroy/Reset
        /// <summary>
        /// Listeners get OnVisualDestroyed before anything is torn down. Pooled visuals are reset
        /// and returned to the pool; others have their GameObject destroyed.
        /// </summary>
        public virtual void Destroy()
        {
            if (OnVisualDestroyed != null)
                OnVisualDestroyed.Invoke(this);
            AnimStartEffect -= context.Effects.OnAnimStartEffect;
            AnimEndEffect -= context.Effects.OnAnimEndEffect;
            if (UsingPoolSystem)
            {
                IsActive = false;
                Reset();
                FreeInPool = true;
            }
            else
            {
                Object.Destroy(gameObject);
            }
        }

        /// <summary>
        /// Restores the sprite data, then cancels each registered status effect id through the
        /// context's effect system and empties the list, so a reused visual starts with no effects.
        /// </summary>
        public virtual void Reset()
        {
            CommonReset.Reset();
            for (var i = 0; i < this.RegisteredEffects.Count; i++)
                context.Effects.Cancel(RegisteredEffects[i]);
            RegisteredEffects.Clear();
        }
        #endregion Destroy/Reset

        #region Position
        /// <summary>
        /// With a path, the spline is sampled at the given x; for example a sample of 2.0 with
        /// OffsetY 0.5 gives 2.5. Without a path the stored pivot y is kept.
        /// </summary>
        public virtual float ModifyPositionY(float pivotX)
        {
            if (this.path != null)
            {
                return this.path.Spline.SampleAt(pivotX) + this.path.OffsetY;
            }

            return pivotPos.y;
        }

        /// <summary>
        /// Reads and writes the pivot x. The setter recomputes y and moves the root so the pivot
        /// lands on that point, keeping z. For example, with the pivot at root + (0.3, 1.2),
        /// setting 5 when the computed y is 2 puts the root at (4.7, 0.8).
        /// </summary>
        public float Position
        {
            get { return pivotPos.x; }
            set
            {
                pivotPos.x = value;
                pivotPos.y = ModifyPositionY(pivotPos.x);
                transform.position = new Vector3(pivotPos.x - pivotOffset.x, pivotPos.y - pivotOffset.y, transform.position.z);
            }
        }

        /// <summary>
        /// Falls back from the center anchor to the pivot anchor to the root transform.
        /// </summary>
        public Transform Center()
        {
            Transform ret = this.transform;
            Transform center = Poi(Defs.Poi.Center);
            if (center != null)
            {
                ret = center;
            }
            else
            {
                Transform pivot = Poi(Defs.Poi.Pivot);
                if (pivot != null)
                {
                    ret = pivot;
                }
            }
            return ret;
        }

        /// <summary>
        /// The UI size is used only when ui is requested and UseUiBoxDef is set. Because of the
        /// localScale factor, a visual flipped by SetTeam gets a negative width; for example Width
        /// 2 at scale.x −1 gives Size.x −2.
        /// </summary>
        public BBox Box(bool ui = false)
        {
            bbox.Center = Center().position;
            if (ui && UseUiBoxDef)
            {
                bbox.Size = new Vector2(UiBoxDef.Width * transform.localScale.x, UiBoxDef.Height * transform.localScale.y);
            }
            else
            {
                bbox.Size = new Vector2(BoxDef.Width * transform.localScale.x, BoxDef.Height * transform.localScale.y);
            }
            return bbox;
        }

        /// <summary>
        /// Picks a uniform random x and y inside the box from Box().
        /// </summary>
        public Vector3 RandomBoxPosition()
        {
            BBox box = Box();
            float x = Random.Range(box.Center.x - box.Size.x * 0.5f, box.Center.x + box.Size.x * 0.5f);
            float y = Random.Range(box.Center.y - box.Size.y * 0.5f, box.Center.y + box.Size.y * 0.5f);

            return new Vector3(x, y, transform.position.y);
        }
        #endregion Position

        #region POI
        /// <summary>
        /// Tries the preset variant first (name "center" with preset "B" looks for "center_B"),
        /// then the plain name. Creates the anchor list when it is missing; returns null if neither
        /// is found.
        /// </summary>
        public Transform Poi(string name)
        {
            if (Pois == null)
                Pois = new List<Transform>();
            Transform ret = null;
            if (Prototype != null && !string.IsNullOrEmpty(Prototype.VisualPreset))
            {
                string presetName = name + "_" + Prototype.VisualPreset;
                ret = Pois.Find(x => x.name == presetName);
            }
            if (ret == null)
                ret = Pois.Find(x => x != null && x.name == name);
            return ret;
        }

        /// <summary>
        /// Like Poi, but preset variants are matched on poiTo names and plain names on poiFrom
        /// names. Returns null when neither matches.
        /// </summary>
        public PoiVec2 PoiVec(string name)
        {
            PoiVec2 ret = null;
            if (Prototype != null && !string.IsNullOrEmpty(Prototype.VisualPreset))
            {
                string presetName = name + "_" + Prototype.VisualPreset;
                ret = PoisVec.Find(x => x.poiTo.name == presetName);
            }
            if (ret == null)
                ret = PoisVec.Find(x => x.poiFrom.name == name);
            return ret;
        }

        /// <summary>
        /// Gathers indexed vectors such as "name[0]", "name[1]", first for the preset variant, then
        /// for the plain name, and finally falls back to the single Attack vector; returns null if
        /// all three fail. Requires Prototype to be non-null.
        /// </summary>
        public List<PoiVec2> PoiVecList(string name)
        {
            List<PoiVec2> ret = null;
            if (!string.IsNullOrEmpty(Prototype.VisualPreset))
            {
                string nameWithPreset = name + '_' + Prototype.VisualPreset + '[';
                var query = PoisVec.FindAll(x => x.poiFrom.name.Contains(nameWithPreset));
                if (query.Count > 0)
                {
                    PoiVec2[] arr = new PoiVec2[query.Count];
                    for (int i = 0; i < query.Count; ++i)
                    {
                        // Each entry goes to the slot GetIndexInBracket gives for its name. The
                        // array has exactly as many slots as matches, so the indices must cover 0
                        // to count−1: a larger one throws, and a repeated one leaves a null slot.
                        arr[query[i].poiFrom.name.GetIndexInBracket()] = query[i];
                    }
                    ret = new List<PoiVec2>(arr);
                }
            }
            if (ret == null)
            {
                string nameWithBr = name + '[';
                var query = PoisVec.FindAll(x => x.poiFrom.name.Contains(nameWithBr));
                if (query.Count > 0)
                {
                    PoiVec2[] arr = new PoiVec2[query.Count];
                    for (int i = 0; i < query.Count; ++i)
                    {
                        arr[query[i].poiFrom.name.GetIndexInBracket()] = query[i];
                    }
                    ret = new List<PoiVec2>(arr);
                }
            }
            if (ret == null)
            {
                var arrow = PoiVec(Defs.Poi.Attack);
                if (arrow != null)
                {
                    ret = new List<PoiVec2>() { arrow };
                }
            }
            return ret;
        }
        #endregion POI

        /// <summary>
        /// Moves only vertically. Unlike Position, it does not sample the path, and it leaves x and
        /// z unchanged.
        /// </summary>
        public float PositionY
        {
            get { return pivotPos.y; }
            set
            {
                pivotPos.y = value;
                Vector3 pos = transform.position;
                pos.y = pivotPos.y - pivotOffset.y;
                transform.position = pos;
            }
        }

        /// <summary>
        /// Running setup from Awake makes the lists, the handler and the anchors exist before Start
        /// and before Init(Context).
        /// </summary>
        protected override void Awake()
        {
            Init();
        }

        /// <summary>
        /// CommonReset must be built before InitShadow, which searches its sprites. The pivot must
        /// be resolved before the runtime anchors are attached to Center().
        /// </summary>
        public override void Init()
        {
            RegisteredEffects = new List<string>();
            handler = new VisualHandler(this);
            AddonList = new List<Addon>();
            ValueChangeReactors = new List<IValueChangeReactor>();
            CommonReset = new CommonSpriteData();
            CommonReset.Init(gameObject);
            IsActive = true;

            Animator = GetComponent<Animator>();

            pivotTransform = (Pois != null && Poi(Defs.Poi.Pivot) != null) ? Poi(Defs.Poi.Pivot) : transform;

            InitShadow();

            // The runtime anchors follow the center at half (TopCenter) or 0.6 (StatusIcon,
            // SfxVisual) of the unscaled box height.
            AddRuntimePoi(Defs.Poi.TopCenter, Center(), new Vector3(0f, BoxDef.Height * 0.5f, 0f));
            AddRuntimePoi(Defs.Poi.StatusIcon, Center(), new Vector3(0f, BoxDef.Height * 0.6f, 0f));
            AddRuntimePoi(Defs.Poi.SfxVisual, Center(), new Vector3(0f, BoxDef.Height * 0.6f, 0f));
            GameObject head = this.gameObject.FindDeep(Defs.Poi.Head);
            // The head joins the anchor list only when a center anchor exists, because the
            // head-to-center offset is measured against it.
            if (head != null && Poi(Defs.Poi.Center) != null)
            {
                Pois.Add(head.transform);
                centerToHeadOffset = head.transform.position - this.Poi(Defs.Poi.Center).position;
            }
            // The StatusIcon anchor was just added above, so the lookup finds it; the LayoutList
            // arranges icons in 0.75-unit cells.
            Poi(Defs.Poi.StatusIcon).gameObject.AddComponent<LayoutList>().ItemSize = new Vector3(0.75f, 0.75f, 0f);

            // Renderers with no sprite assigned are switched off.
            for (int i = 0; i < CommonReset.Sprites.Count; ++i)
                CommonReset.Sprites[i].enabled = CommonReset.Sprites[i].sprite != null;
        }

        /// <summary>
        /// Uses the first sprite whose name contains "Shadow", swaps in the loaded shadow sprite
        /// when loading succeeds, and records the baseline vertical distance to "Unit-Torso" and
        /// the starting scale for LateUpdate.
        /// </summary>
        private void InitShadow()
        {
            var result = CommonReset.Sprites.Find(x => x.name.Contains("Shadow"));
            shadowGo = result != null ? result.gameObject : null;
            if (shadowGo != null)
            {
                const string shadowSpritePath = "Sprites/Battle/Shadow_1";
                Sprite shadowSprite = Root.Instance.Res.Load<Sprite>(shadowSpritePath);
                if (shadowSprite != null)
                    result.sprite = shadowSprite;

                GameObject unitTorso = this.gameObject.FindDeep("Unit-Torso");
                unitMovingPoint = unitTorso != null ? unitTorso.transform : null;
                if (unitMovingPoint != null)
                {
                    dShadowDistance = (unitMovingPoint.position - shadowGo.transform.position).y;
                    originalShadowScale = shadowGo.transform.localScale;
                }
            }
        }

        /// <summary>
        /// Shrinks the shadow as the torso moves away from it: scale = original × (1 − 0.15 × |d| /
        /// |baseline|). With baseline 2 and d 3 the factor is 0.775; at d equal to the baseline it
        /// is 0.85. The 0.001 check prevents division by a zero baseline.
        /// </summary>
        public void LateUpdate()
        {
            if (shadowGo != null && unitMovingPoint != null)
            {
                float d = (unitMovingPoint.position - shadowGo.transform.position).y;
                if (Mathf.Abs(dShadowDistance) > 0.001f)
                {
                    var value = Mathf.Abs(d) / Mathf.Abs(dShadowDistance);
                    shadowGo.transform.localScale = originalShadowScale * (1.0f - value * 0.15f);
                }
            }
            // Keeps the center anchor, and through PositionKeeper the anchors built on it,
            // following the animated head.
            if (KeepBBOXAnimated)
            {
                var headTrans = this.Poi(Defs.Poi.Head);
                if (headTrans != null)
                {
                    var centerTrans = this.Poi(Defs.Poi.Center);
                    centerTrans.position = headTrans.position - this.centerToHeadOffset;
                }
            }
            // The animator is switched back on every frame it is found disabled.
            if (Animator != null && !Animator.enabled) Animator.enabled = true;


        }

        public void SetMaterial(Material mat)
        {
            for (int i = 0; i < CommonReset.Sprites.Count; ++i)
            {
                var sprite = CommonReset.Sprites[i];
                sprite.material = mat;

            }
        }

        /// <summary>
        /// Reading Renderer.material gives each sprite its own material instance, so the amount is
        /// set per sprite.
        /// </summary>
        public void ChangeMaterialEffect(float amount)
        {
            for (int i = 0; i < CommonReset.Sprites.Count; ++i)
            {
                var sprite = CommonReset.Sprites[i];
                sprite.material.SetFloat("_EffectAmount", amount);
            }
        }

        /// <summary>
        /// Start runs once per component, so a pooled visual keeps these animator state
        /// subscriptions across reuse.
        /// </summary>
        protected override void Start()
        {
            if (Animator != null)
            {

                Array.ForEach(Animator.GetBehaviours<VisualState>(), x =>
                {
                    x.StateEnterAction += OnAnimStateEnter;
                    x.StateExitAction += OnAnimStateExit;
                });
            }
        }

        /// <summary>
        /// Uses the absolute x scale, so repeated calls set the facing instead of toggling it:
        /// enemies face left and players face right. Needs context, so it must come after
        /// Init(Context).
        /// </summary>
        public virtual void SetTeam(CombatSide side)
        {
            this.Side = side;
            var tmp = transform.localScale;
            tmp.x = Mathf.Abs(tmp.x) * (side == CombatSide.Enemy ? -1 : 1);
            transform.localScale = tmp;
            transform.gameObject.FlipParticlesInGameObject();

            if (
                context.BattleSession.BattleMode == BattleModes.Hotseat ||
                context.BattleSession.BattleMode == BattleModes.Pvp
            )
            {
                // In hotseat and PvP battles, enemy characters also apply their alternate skin.
                if (this.Type == Visual.VisType.Character && side == CombatSide.Enemy)
                {
                    var skine = gameObject.GetComponent<global::Vis.Skinable>();
                    if (skine != null)
                    {
                        skine.Apply(true);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the trigger directly, without recording AnimatorTrigger or notifying
        /// AnimatorTriggerAction.
        /// </summary>
        public void TriggerAnimState(string triggerName)
        {
            if (Animator != null)
            {
                Animator.SetTrigger(triggerName);
            }
        }

        /// <summary>
        /// States not listed leave trigger null, and nothing happens. For listed states the trigger
        /// is recorded and listeners are told before the animator receives it.
        /// </summary>
        public void SetAnimationState(AnimationStates state)
        {
            if (Animator == null)
            {
                return;
            }
            string trigger = null;
            switch (state)
            {
                case AnimationStates.ToAttacking:
                    trigger = Defs.Triggers.Attack;
                    break;
                case AnimationStates.ToIdle:
                    trigger = Defs.Triggers.Idle;
                    break;
                case AnimationStates.ToRunning:
                    trigger = Defs.Triggers.Move;
                    break;
                case AnimationStates.ToStunned:
                    trigger = Defs.Triggers.Daze;
                    break;
                case AnimationStates.ToDying:
                    trigger = Defs.Triggers.Die;
                    break;
            }

            if (!string.IsNullOrEmpty(trigger))
            {
                this.AnimatorTrigger = trigger;
                if (this.AnimatorTriggerAction != null)
                {
                    this.AnimatorTriggerAction(this, trigger);
                }

                Animator.SetTrigger(trigger);
            }
        }

        protected virtual void Update()
        {
        }

        /// <summary>
        /// Toggles the facing each call, unlike SetTeam.
        /// </summary>
        public void Flip()
        {
            var tmp = transform.localScale;
            tmp.x *= -1f;
            transform.localScale = tmp;
        }

        /// <summary>
        /// Creates a child object whose PositionKeeper holds it at offset from trs, and registers
        /// it so Poi(name) can find it.
        /// </summary>
        private void AddRuntimePoi(string name, Transform trs, Vector3 offset)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            PositionKeeper pk = go.AddComponent<PositionKeeper>();
            pk.ParentTransform = trs;
            pk.Offset = offset;
            Pois.Add(go.transform);
        }

        /// <summary>
        /// Speed before the most recent change, restored by RevertAnimatorSpeed.
        /// </summary>
        private float LastAnimatorSpeed = 1f;
        /// <summary>
        /// Requested speed before the battle speed coefficient is applied.
        /// </summary>
        private float logicAnimatorSpeed = 1f;
        /// <summary>
        /// Reapplies the requested speed after the battle speed coefficient changes; for example a
        /// requested 0.5 with coefficient 2 runs the animator at 1.0.
        /// </summary>
        public void SetAnimatorSpeedExtern()
        {
            if (Animator != null)
            {
                LastAnimatorSpeed = this.Animator.speed;
                this.Animator.speed = logicAnimatorSpeed * this.context.BattleSession.BattleSpeedCoef;
            }
        }

        public void SetAnimatorSpeed(float speed)
        {
            if (Animator != null)
            {
                logicAnimatorSpeed = speed;
                LastAnimatorSpeed = this.Animator.speed;
                this.Animator.speed = speed * this.context.BattleSession.BattleSpeedCoef;
            }
        }

        /// <summary>
        /// Undoes only the last change, and logicAnimatorSpeed stays at the last requested value.
        /// </summary>
        public void RevertAnimatorSpeed()
        {
            if (Animator != null)
            {
                this.Animator.speed = LastAnimatorSpeed;
            }
        }

        /// <summary>
        /// Truncates toward zero, except that any health above zero but under 1% reports 1. For
        /// example 1/200 gives 0.5 and returns 1, and 199/200 gives 99.5 and returns 99. MaxHealth
        /// 0 returns 0.
        /// </summary>
        public int HealthInPercentage()
        {
            if (MaxHealth == 0)
            {
                return 0;
            }
            else
            {
                var amountInPercentages = ((float)this.Health / (float)this.MaxHealth) * 100f;
                if (amountInPercentages > 0f && amountInPercentages < 1f)
                {
                    return 1;
                }
                else
                {
                    return (int)amountInPercentages;
                }
            }
        }

        /// <summary>
        /// Does nothing without an AnimStartEffect listener or while the visual is inactive. When
        /// the container name is empty the scale is negated for non-player sides. The direction
        /// comes from the container's vector pair when one exists.
        /// </summary>
        public void StartEffectOnVisual(string id, GameObject effectPrefab, string container, int worldSpace, float scale, Color color, object customData = null)
        {
            if (this.AnimStartEffect == null || !this.IsActive)
            {
                return;
            }

            var poiVec = PoiVec(container);
            VisualEffectParam p = new VisualEffectParam();
            p.Id = id;
            p.EffectPrefab = effectPrefab;
            p.Pivot = container;
            p.PivotTr = Poi(container);
            p.Scale = scale;
            if (string.IsNullOrEmpty(p.Pivot))
            {
                p.Scale *= Side == CombatSide.Player ? 1 : -1;
            }
            p.Visual = gameObject;
            p.WorldSpace = worldSpace;
            p.Color = color;
            p.CustomData = customData;
            p.UseDirection = poiVec != null;
            if (p.UseDirection)
            {
                p.Direction = poiVec.poiTo.position - poiVec.poiFrom.position;
            }
            AnimStartEffect(p);
        }

        /// <summary>
        /// Stops new emission on the active child particle systems; particles already emitted live
        /// out their lifetime.
        /// </summary>
        public void DisableAllParticleEffects()
        {
            ParticleSystem[] pss = this.gameObject.GetComponentsInChildren<ParticleSystem>();
            Array.ForEach(pss, x =>
            {
                x.enableEmission = false;
            });
        }


        #region IEffectHandler implementation

        /// <summary>
        /// These handlers are entry points for animation events and animator state behaviours; each
        /// forwards to the VisualHandler created in Init().
        /// </summary>
        public void OnGroundTouchEvent(AnimationEvent animEvent)
        {
            this.handler.OnGroundTouchEvent(animEvent);
        }

        public void OnTrailEffectStart(AnimationEvent animEvent)
        {
            this.handler.OnTrailEffectStart(animEvent);
        }

        public void OnTrailEffectEnd(AnimationEvent animEvent)
        {
            this.handler.OnTrailEffectEnd(animEvent);
        }

        public void OnStartEffectEvent(AnimationEvent animEvent)
        {
            this.handler.OnStartEffectEvent(animEvent);
        }

        public void OnAttackEvent()
        {
            this.handler.OnAttackEvent();
        }

        public void OnImpactEvent()
        {
            this.handler.OnImpactEvent();
        }

        public void OnDeath()
        {
            this.handler.OnDeath();

        }

        public void OnEndEffectEvent(AnimationEvent animEvent)
        {
            this.handler.OnEndEffectEvent(animEvent);
        }

        public void OnSfxEvent(AnimationEvent animEvent)
        {
            this.handler.OnSfxEvent(animEvent);
        }

        public void OnAnimStateEnter(VisualState state, AnimatorStateInfo stateInfo)
        {
            this.handler.OnAnimStateEnter(state, stateInfo);
        }

        public void OnAnimStateExit(VisualState state, AnimatorStateInfo stateInfo)
        {
            this.handler.OnAnimStateExit(state, stateInfo);

        }

        public virtual void OnDamage()
        {
            this.handler.OnDamage();

        }

        public virtual void OnAdd()
        {
            this.handler.OnAdd();
        }

        public void OnAnimationStart()
        {
            this.handler.OnAnimationStart();
        }

        public void OnBecameVisible()
        {
            this.handler.OnBecameVisible();
        }

        public void OnBecameInvisible()
        {
            this.handler.OnBecameInvisible();
        }

        public void OnFearApplied()
        {
            this.handler.OnFearApplied();
        }

        public void OnFearRemoved()
        {
            this.handler.OnFearRemoved();
        }
        #endregion

        /// <summary>
        /// Only units start the dying effect; other types ignore this event.
        /// </summary>
        public void OnDeathFadeStart()
        {
            if (this.Type == Visual.VisType.Unit)
            {
                this.context.BattleVis.Effects.StartDyingEffect(this, 0f);
            }
        }
    }
}
