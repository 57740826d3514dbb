/*
 * Plays a list of sprites as a flipbook on an attached SpriteRenderer, UI Image, or both. Play is
 * a coroutine that shows one sprite per frame while Application.targetFrameRate is set to
 * FrameRate, then hides the renderers unless KeepLastFrame is set, restores the previous target
 * rate and invokes OnFinished. Start can sort the sprites by name and start playback itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lib
{
    public class FramedMovie : MonoBehaviour
    {
        public Action OnFinished;
        public int FrameRate;
        public bool SortBeforePlaying;
        public bool AutoPlay;
        public bool KeepLastFrame;

        public List<Sprite> Sprites;

        private SpriteRenderer sprRenderer;
        private Image image;

        private int savedFrameRate;

        void Awake()
		{
            sprRenderer = GetComponent<SpriteRenderer>();
            image = GetComponent<Image>();
        }

        // Use this for initialization
        void Start()
        {
            if (SortBeforePlaying)
                Sort(Sprites);

            if (AutoPlay)
                StartCoroutine(Play());
        }

        public IEnumerator Play()
        {
            int savedFrameRate = Application.targetFrameRate;
            Application.targetFrameRate = FrameRate;

            EnableRenderers();
            int index = 0;
            while (index < Sprites.Count)
            {
                Sprite currentSprite = Sprites[index];
                if (sprRenderer != null)
                    sprRenderer.sprite = currentSprite;

                if (image != null)
                    image.sprite = currentSprite;

                index++;

                // Yielding 0 resumes on the next frame, so playback speed follows the target frame
                // rate; an empty list finishes without waiting at all.
                yield return 0;
            }

            if (!KeepLastFrame)
            {
                DisableRenderers();
            }

            Application.targetFrameRate = savedFrameRate;

            if (OnFinished != null)
                OnFinished();
        }

        void Sort(List<Sprite> list)
        {
            // The comparison is by text, so frame10 sorts before frame2; zero-padded names keep
            // numeric order.
            list.Sort((a, b) => a.name.CompareTo(b.name));
        }

        private void DisableRenderers()
        {
            if (sprRenderer != null)
                sprRenderer.enabled = false;

            if (image != null)
                image.enabled = false;
        }

        private void EnableRenderers()
        {
            if (sprRenderer != null)
                sprRenderer.enabled = true;

            if (image != null)
                image.enabled = true;
        }
    }
}
