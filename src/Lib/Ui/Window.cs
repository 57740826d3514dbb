/*
 * UI window component that tracks an open/close state and reports progress while an animation
 * plays. Open and Close fire the start callback and run the OnOpen or OnClose hook. Without a
 * usable animation they finish at once; otherwise the state stays Opening or Closing until OnEvent
 * receives the matching finish trigger. Subclasses extend the behaviour through OnOpen, OnClose
 * and OnUpdate.
 */
using UnityEngine;

namespace Lib.Ui
{
    public class Window : Component
    {
        public enum State
        {
            Open,
            Opening,
            Closing,
            Closed
        }

        public bool Cache = false;
        public bool CloseByTapOutside = false;
        public bool FullScreen = false;

        public System.Action<Window> OpenStart;
        public System.Action<Window> OpenFinished;
        public System.Action<Window> CloseStart;
        public System.Action<Window> CloseFinished;
        public System.Action<Window, State, float> ProgressChanged;

        public string OpenAnim = string.Empty;
        public string CloseAnim = string.Empty;

        /// <summary>
        /// Start times and clip lengths that Update uses to compute progress; OpenDuration stays 0
        /// when no open animation plays.
        /// </summary>
        private float OpenStarTime = 0f;
        private float OpenDuration = 0f;
        private float CloseStartTime = 0f;
        private float CloseDuration = 0f;



        private Animator Animator { get; set; }
        private State state;
        /// <summary>
        /// Windows start in the Open state.
        /// </summary>
        protected override void Awake()
        {
            Animator = GetComponent<Animator>();
            state = State.Open;
        }
        /// <summary>
        /// Resets scale and local position, so the window sits at its parent's origin at normal
        /// size.
        /// </summary>
        public override void Init (object param)
        {
            base.Init (param);

            RectTransform rtTrans = gameObject.GetComponent<RectTransform>();
            rtTrans.localScale = Vector3.one;
            rtTrans.localPosition = Vector3.zero;
        }

        public void Open(bool skipAnim = false)
        {
            OpenInternal(skipAnim);
        }
        /// <summary>
        /// An animation is used only with an Animator, a non-empty OpenAnim and skipAnim false. The
        /// duration is the length of the clip named "Window" plus OpenAnim: OpenAnim "Pop" sets
        /// trigger "Pop" and times clip "WindowPop". OpenStart fires and OnOpen runs before the
        /// instant-finish path, so listeners see Opening first.
        /// </summary>
        private void OpenInternal(bool skipAnim)
        {
            // Open with animation?
            bool hasOpenAnim = Animator != null && !string.IsNullOrEmpty(OpenAnim) && !skipAnim;

            OpenStarTime = Time.time;
            OpenDuration = 0f;
            state = State.Opening;

            if(hasOpenAnim)
            {
                Animator.SetTrigger(OpenAnim);

                // Determine open time
                OpenDuration = System.Array.Find(Animator.runtimeAnimatorController.animationClips, x=>x.name == ("Window"+OpenAnim)).length;
            }

            if(OpenStart != null)
                OpenStart(this);

            OnOpen();
            

            // whithout anim, window is already opened
            if(!hasOpenAnim)
            {
                state = State.Open;
                OnEvent(UiDefs.Triggers.OpenFinished);
            }
        }
        /// <summary>
        /// Mirrors opening: immediately set to true, or a missing Animator or CloseAnim, finishes
        /// the close at once through OnEvent. Otherwise the trigger fires and the clip named
        /// "Window" plus CloseAnim gives the duration.
        /// </summary>
        public void Close (bool immediately)
        {
            // Close with animation?
            bool hasCloseAnim = Animator != null && !string.IsNullOrEmpty(CloseAnim) && !immediately;

            CloseStartTime = Time.time;
            OpenDuration = 0f;
            state = State.Closing;

            if(hasCloseAnim)
            {
                CloseDuration = System.Array.Find(Animator.runtimeAnimatorController.animationClips, x=>x.name == ("Window"+CloseAnim)).length;
                Animator.SetTrigger(CloseAnim);
            }

            if(CloseStart != null)
                CloseStart(this);

            OnClose();

            // whithout anim, window is already closed
            if(!hasCloseAnim)
            {
                state = State.Closed;
                OnEvent(UiDefs.Triggers.CloseFinished);
            }
        }

        /// <summary>
        /// Completion point for both directions. When animations are used, something outside this
        /// class must call it with a UiDefs.Triggers value, or the window stays in Opening or
        /// Closing. Callbacks run before the state changes, and other event names are ignored.
        /// </summary>
        public void OnEvent(string eventName)
        {
            if(eventName == UiDefs.Triggers.CloseFinished)
            {
                if(CloseFinished != null)
                    CloseFinished(this);

                state = State.Closed;
            }
            else if(eventName == UiDefs.Triggers.OpenFinished)
            {
                if(OpenFinished != null)
                    OpenFinished(this);

                state = State.Open;
            }
        }

        /// <summary>
        /// Progress is elapsed time over clip length and is not clamped: 0.3 s into a 0.5 s clip
        /// gives 0.6, and values above 1 occur if the finish event arrives late. OnUpdate runs
        /// every frame, whatever the state.
        /// </summary>
        public void Update()
        {
            if(state == State.Opening)
            {
                if(ProgressChanged != null)
                    ProgressChanged(this, state, (Time.time - OpenStarTime) / OpenDuration);
            }
            else if(state == State.Closing)
            {
                if(ProgressChanged != null)
                    ProgressChanged(this, state, (Time.time - CloseStartTime) / CloseDuration);
            }

            OnUpdate();
        }

        /// <summary>
        /// Stretches the anchors over the whole parent and zeroes the offsets, so the window fills
        /// its parent rect.
        /// </summary>
        public void MakeFullscreen()
        {
            (transform as RectTransform).localPosition = Vector3.zero;
            (transform as RectTransform).localScale = Vector3.one;
            
            (transform as RectTransform).anchorMax = Vector3.one;
            (transform as RectTransform).anchorMin = Vector3.zero;
            
            (transform as RectTransform).offsetMin = Vector3.zero;
            (transform as RectTransform).offsetMax = Vector3.zero;	
        }

        protected virtual void OnOpen()
        {
        }
        protected virtual void OnClose()
        {
        }
        protected virtual void OnUpdate()
        {
        }
    }
}
