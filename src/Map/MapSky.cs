/*
 * Drives a layered parallax sky between each layer's LeftPos and RightPos by a 0..1 amount and
 * remembers the last direction and amount. ClearSky is a coroutine that steps that amount up each
 * frame until it reaches 1, then calls back.
 */
namespace Map
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class MapSky : MonoBehaviour
    {
        [SerializeField] private Transform rootTransform;
        [SerializeField] private List<ParalllaxDef> parallaxes;

        public enum Direction
        {
            Left,
            Right,
        }

        public MapSky.Direction Dir { get; private set; }

        public float Position01 { get; private set; }

        [Serializable]
        public class ParalllaxDef
        {
            public Transform Transform;
            public Vector3 LeftPos;
            public Vector3 RightPos;
        }

        private void Awake()
        {
            this.Init(Direction.Left);
        }

        /// <summary>
        /// Places layers where SetPosition would put them at amount 0 for that direction. Right
        /// also mirrors the root horizontally with a -1 x scale.
        /// </summary>
        private void Init(Direction direction)
        {
            if (direction == Direction.Left)
            {
                this.parallaxes.ForEach(x => { x.Transform.localPosition = x.RightPos; });

                this.rootTransform.localScale = Vector3.one;
            }
            else
            {
                this.parallaxes.ForEach(x => { x.Transform.localPosition = x.LeftPos; });
                this.rootTransform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }

        public void SetPosition(Direction direction, float amount01)
        {
            this.parallaxes.ForEach(x => this.SetPositionForParallax(x, direction, amount01));
            this.Dir = direction;
            this.Position01 = amount01;
        }

        /// <summary>
        /// Linear interpolation: Left moves from RightPos toward LeftPos, and Right does the
        /// reverse. For example, going from x 10 to x 0 at amount 0.25 gives x 7.5. The amount is
        /// not clamped.
        /// </summary>
        private void SetPositionForParallax(ParalllaxDef parallaxDef, Direction direction, float amount01)
        {
            Vector3 from;
            Vector3 to;
            if (direction == Direction.Left)
            {
                from = parallaxDef.RightPos;
                to = parallaxDef.LeftPos;
            }
            else
            {
                from = parallaxDef.LeftPos;
                to = parallaxDef.RightPos;
            }

            Vector3 newPosition = from + (to - from)*amount01;

            parallaxDef.Transform.localPosition = newPosition;
        }

        /// <summary>
        /// Steps only if the sky has already moved, meaning Position01 is above 0. It adds speed
        /// once per frame and stops at the first value at or past 1, so 0.97 with speed 0.05 ends
        /// at 1.02. It must be started as a coroutine, and onFinished runs in either case.
        /// </summary>
        public IEnumerator ClearSky(Action onFinished, float speed = 0.05f)
        {
            if (this.Position01 > 0)
            {
                while (this.Position01 < 1f)
                {
                    this.SetPosition(this.Dir, this.Position01 + speed);
                    yield return 0;
                }
            }

            if (onFinished != null)
            {
                onFinished();
            }
        }
    }
}
