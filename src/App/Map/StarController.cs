/*
 * Shows up to three stars, each with an off object and an on object, as lit or unlit. Init builds
 * one record per child, using its first child as the off object and its second as the on object,
 * and starts with none lit. The loop in SetStars always reads indices 0 to 2, so at least three
 * children are required.
 */
using System.Collections;
using UnityEngine;

namespace App.Map
{
    public class StarController : MonoBehaviour
    {
        Star[] stars;

        void Awake()
        {
            Init();
        }

        void Init()
        {
            stars = new Star[transform.childCount];
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                stars[i] = new Star()
                {
                    Off = child.GetChild(0).gameObject,
                    On = child.GetChild(1).gameObject,
                };
            }
            SetStars(0, false);
        }

        public void SetVisible(bool visible) {
            gameObject.SetActive(visible);
        }

        public void SetStars(int starCount, bool animate)
        {
            // Activating here makes the stars visible again even after SetVisible(false).
            gameObject.SetActive(true);
            if (animate)
            {
                StartCoroutine(SetStarsWithAnimationCoroutine(starCount));
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    stars[i].On.SetActive(i < starCount);
                    stars[i].Off.SetActive(i >= starCount);
                }
            }
        }

        IEnumerator SetStarsWithAnimationCoroutine(int starCount)
        {
            // Stars light one at a time without first clearing: for starCount 2, one star shows
            // after 0.5 s and two after 1.0 s.
            for (int i = 1; i <= starCount; ++i)
            {
                yield return new WaitForSeconds(0.5f);
                SetStars(i, false);
            }
        }

        class Star {
            public GameObject On;
            public GameObject Off;
        }
    }
}
