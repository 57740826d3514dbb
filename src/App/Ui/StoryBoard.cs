/*
 * Plays a slideshow of sprites on two stacked renderers. Each image shows for IMAGE_DURATION_S;
 * then a LeanTween value fades img1 out while img2 fades in. When a fade completes, the pair is
 * reset so img1 holds the shown image and img2 the next one. Play is a coroutine that runs this
 * across the whole list, then invokes OnFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace App.Ui
{
	public class StoryBoard : MonoBehaviour
	{
		[SerializeField]
		private float TRANSITION_DURATION_S = 0.3f;
		[SerializeField]
		private float IMAGE_DURATION_S = 10f;
		[SerializeField]
		private List<Sprite> images;

		[SerializeField]
		private SpriteRenderer img1;
		[SerializeField]
		private SpriteRenderer img2;

		private LTDescr tween;
		/// <summary>
		/// Index of the image held by img2. With three images the fades go from image 0 to 1, then
		/// from 1 to 2, and after the last one img2 stays opaque showing image 2.
		/// </summary>
		private int currentIndex = 1;

		public Action OnFinished;

		/// <summary>
		/// images must hold at least one sprite. Both renderers start fully transparent until Init
		/// or Play runs.
		/// </summary>
		private void Awake()
		{
			img1.sprite = images[0];

			if (images.Count > 1) {
				img2.sprite = images [1];
			}

			img1.color = new Color(1f, 1f, 1f, 0f);
			img2.color = new Color(1f, 1f, 1f, 0f);
		}

		public void Init()
		{
			img1.color = new Color(1f, 1f, 1f, 1f);
		}

		public IEnumerator Play()
		{
			img1.color = new Color(1f, 1f, 1f, 1f);
			
			while(currentIndex < images.Count)
			{
				++currentIndex;

				yield return new WaitForSeconds(IMAGE_DURATION_S);

				tween = LeanTween
					.value(gameObject, 1f, 0f, TRANSITION_DURATION_S)
					.setOnUpdate(OnTransitionUpdate)
					.setOnComplete(OnTransitionComplete);

				yield return new WaitForSeconds(TRANSITION_DURATION_S);
			}

			yield return new WaitForSeconds(IMAGE_DURATION_S);

			if (OnFinished != null) {
				OnFinished.Invoke ();
			}
		}

		public bool CanChangeImage()
		{
			return tween == null;
		}

		private void OnTransitionUpdate(float value)
		{
			Color col1 = img1.color;
			col1.a = value;
			img1.color = col1;

			Color col2 = img2.color;
			col2.a = 1f - value;
			img2.color = col2;
		}

		private void OnTransitionComplete()
		{
			// After the last fade currentIndex equals the count, so the swap is skipped and img2
			// stays visible.
			if(currentIndex < images.Count)
			{
				img1.color = new Color(1f, 1f, 1f, 1f);
				img2.color = new Color(1f, 1f, 1f, 0f);

				img1.sprite = images[currentIndex - 1];
				img2.sprite = images[currentIndex];
			}

			tween = null;
		}
	}
}
