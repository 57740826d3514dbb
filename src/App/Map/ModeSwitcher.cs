/*
 * Moves a set of button objects between a stacked pile beside a center image and their own grid
 * cells, and lets ModeButton clicks toggle between the two. Awake sets foldOut to true and calls
 * FoldIn(0), so the buttons snap into the stack in one frame with their colliders off. Opening
 * starts a fold-out coroutine and schedules an automatic fold-in after foldoutDuration. The
 * foldOut flag and foldOutRoutine are shared by both directions: FoldIn stops a running fold-out
 * before animating back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lib.Vis;
using App.Vis;


namespace App.Map
{

    public class ModeSwitcher : MonoBehaviour
    {
        [SerializeField]
        private Grid grid;
        [SerializeField]
        private int frameMinSortingOrder;

        [SerializeField]
		private float foldAnimTime;
		[SerializeField]
		private float foldoutDuration;
		[SerializeField]
		private float framesStackGap;

        [SerializeField]
		private GameObject centerImage;
		[SerializeField]
		private List<GameObject> buttonList;

	    [SerializeField]
        public SpriteButton ModeButton;
        [SerializeField]
        public SpriteButton HardButton;
        [SerializeField]
        public SpriteButton NormalButton;
        [SerializeField]
        public SpriteButton HellButton;

        private bool foldOut = false;
        private Coroutine foldOutRoutine;
		/// <summary>
		/// Button i goes to grid cell orderToIndexMapping[i], so buttonList can hold at most eight
		/// entries.
		/// </summary>
		List<int> orderToIndexMapping = new List<int>() {0,1,2,3,0,7,8,6};


		void Awake()
		{
			// Setting the flag first is what lets the FoldIn call below run, since FoldIn does
			// nothing while foldOut is false.
			foldOut = true;

			FoldIn (0);

            ModeButton.ClickAction.AddListener(OnClick);
        }

        public void Disable() {
            gameObject.SetActive(false);
        }

        public void Enable() {
            gameObject.SetActive(true);
        }

        public void FoldOut() {            
            if (!foldOut)
            {
                foldOut = true;
				foldOutRoutine = StartCoroutine (FoldOutCoroutine(null));
                // Cancelling first restarts the countdown, so only one delayed fold-in is pending
                // at a time.
                CancelInvoke("FoldInDelayed");
                Invoke("FoldInDelayed", foldoutDuration);
            }
        }

        public void FoldIn(float customAnimTime = -1)
        {
				// foldOut becomes false only in the completion callback, after the fold-in
				// animation reaches the stack.
				if (foldOut) {
					// Stopping the fold-out coroutine keeps two coroutines from writing button
					// positions in the same frame.
					if (foldOutRoutine != null) {
						StopCoroutine (foldOutRoutine);
						foldOutRoutine = null;
					}
					StartCoroutine (FoldInCoroutine(() => {
						foldOut = false;
					}, customAnimTime));
				}
        }

		IEnumerator FoldOutCoroutine(Action onFinish)
		{
            float startTime = Time.time;
			while (true) {
				float coef = (Time.time - startTime) / foldAnimTime;
				// Clamping to 1 puts each button exactly on its target on the last frame and ends
				// the loop.
				if (coef > 1)
					coef = 1;

				for(int i = 0; i < buttonList.Count; i++)
				{
					// Each later button is offset one more gap up and right: with a gap of 0.1,
					// button 0 sits at (+0.1, +0.1) and button 2 at (+0.3, +0.3) from the center
					// image.
					Vector3 startPos = centerImage.transform.position + new Vector3 ((i + 1) * framesStackGap, (i + 1) * framesStackGap);

					Vector3 dir = grid.GetCell (orderToIndexMapping[i]).position - startPos;
					Vector3 newPos = startPos + dir * coef;

					buttonList [i].transform.position = newPos;
				}
				if (coef == 1)
					break;

				yield return 0;
			}

            // Colliders are turned on only once the buttons have reached their cells.
            buttonList.ForEach(x => x.GetComponent<BoxCollider2D>().enabled = true);

            if (onFinish != null)
				onFinish ();
		}

		IEnumerator FoldInCoroutine(Action onFinish, float customTime = -1)
		{
            float startTime = Time.time;
			// A negative customTime falls back to foldAnimTime; zero leaves coef at 1, so the
			// stack is reached on the first pass without yielding.
			float animTime = customTime >= 0 ? customTime : foldAnimTime;

            buttonList.ForEach(x => x.GetComponent<BoxCollider2D>().enabled = false);

            while (true) {
				float coef = 1;
				if (animTime > 0)
					coef = (Time.time - startTime) / animTime;
				if (coef > 1)
					coef = 1;

				for(int i = 0; i < buttonList.Count; i++)
				{
					Vector3 startPos = grid.GetCell (orderToIndexMapping[i]).position;
					Vector3 endPos = centerImage.transform.position + new Vector3 ((i + 1) * framesStackGap, (i + 1) * framesStackGap);
					Vector3 dir = endPos - startPos;
					Vector3 newPos = startPos + dir * coef;

					buttonList [i].transform.position = newPos;
				}
				if (coef == 1)
					break;
				
				yield return 0;
			}

			if (onFinish != null)
				onFinish ();
		}

        private void FoldInDelayed() {
            FoldIn();
        }

        void OnClick() {
            if (!foldOut)
                FoldOut();
            else
                FoldIn();
        }

    }
}
