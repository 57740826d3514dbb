/*
 * Extends Unity's Button so that it sends Lib.Ui.Evt events on click and on real changes to
 * enabled or interactable. It also swaps the pressed sprite by hand and greys out its images and
 * texts with a per-button copy of the image material. Awake calls Init only if it has not already
 * run, so Init may be called earlier. With BackKeyClick set, Escape invokes onClick when the
 * injected context reports the object active, so InjectUiContext must come before Update runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Lib.Ui.Evt;
using Lib.Ui.Action;

namespace Lib.Ui.Comp
{
	public class CButton : Button, IPointerDownHandler, IPointerUpHandler
	{
        public bool BackKeyClick;

		private Material ImgMat;
		private Sprite defaultSprite = null;

		private List<Color> defaultImgColors;
		private List<Color> defaultTxtColors;

		private bool initDone;

		public bool Enabled
		{
			get {
				return enabled;
			}

			set {
				// The event goes out only on a real change, so setting the same value twice sends
				// one event.
				bool changed = enabled != value;
				enabled = value;

				if(changed)
				new Evt.Event(Evt.Types.ChangeEnabled, gameObject.name, value.ToString()).Send();
			}
		}

        public bool Interactable
        {
            get
            {
                return interactable;
            }

            set
            {
                bool changed = interactable != value;
                interactable = value;

                if(changed)
                new Evt.Event(Evt.Types.ChangeInteractable, gameObject.name, value.ToString()).Send();
            }
        }

        protected UiContext Context { get; private set; }

        public void Init()
		{
			defaultImgColors = new List<Color>();
			defaultTxtColors = new List<Color>();
			if(image != null)
			{
				defaultSprite = image.sprite;

				// A per-button copy, so the _EffectAmount set in SetGrayscale changes only this
				// button's images. OnDestroy destroys it.
				ImgMat = Instantiate(image.material);
			}

			initDone = true;
		}

		protected override void Awake ()
		{
			base.Awake ();

			if (!initDone) Init();
		}

		public override void OnPointerClick (PointerEventData eventData)
		{
			base.OnPointerClick (eventData);

            if (interactable)
            {
                new Evt.Event(Evt.Types.Click, gameObject.name, null).Send();
            }
		}

		public System.Action OnPointerDownAction;
		public System.Action OnPointerUpAction;

		public override void OnPointerDown (PointerEventData eventData)
		{
			base.OnPointerDown (eventData);

			if (OnPointerDownAction != null)
				OnPointerDownAction ();

			// The pressed sprite is set directly here, and OnPointerUp puts back the sprite
			// captured in Init.
			if (interactable && transition == Transition.SpriteSwap)
			{
				if (spriteState.pressedSprite != null)
				{
					image.sprite = spriteState.pressedSprite;
				}
			}
		}

		public override void OnPointerUp (PointerEventData eventData)
		{
			base.OnPointerUp (eventData);

			if (OnPointerUpAction != null)
				OnPointerUpAction ();

			if (interactable && transition == Transition.SpriteSwap)
			{
				if (spriteState.pressedSprite != null && image != null)
				{
					image.sprite = defaultSprite;
				}
			}
		}

		public void InjectUiContext(UiContext context)
		{
			Context = context;
		}

		public void SetGrayscale(float amount, bool darken = false)
		{
			if (ImgMat != null)
			{
				ImgMat.SetFloat("_EffectAmount", amount);

				Image[] imgs = gameObject.GetComponentsInChildren<Image>(true);
				Text[] texts = gameObject.GetComponentsInChildren<Text>(true);

				// Colors are captured on the first call only, before any darkening, so a later
				// call with darken false can restore each child by index.
				if (defaultImgColors.Count == 0)
				{
					Array.ForEach(imgs, x => defaultImgColors.Add(x.color));
				}

				if (defaultTxtColors.Count == 0)
				{
					Array.ForEach(texts, x => defaultTxtColors.Add(x.color));
				}

				// A mid grey of 120/255, about 0.47, per channel; each image or text keeps its own
				// alpha.
				Color darkenColor = new Color(120/255f, 120/255f, 120/255f, 1);

				for (int i = 0; i < imgs.Length; i++)
				{
					// Every child image shares the one copied material, so a single _EffectAmount
					// value greys them all.
					imgs[i].material = ImgMat;

					if (darken)
					{
						imgs[i].color = new Color(darkenColor.r, darkenColor.g, darkenColor.b, imgs[i].color.a);
					}
					else
					{
						imgs[i].color = defaultImgColors[i];
					}
				}

				if (darken)
				{
					Array.ForEach(texts, x => x.color = new Color(darkenColor.r, darkenColor.g, darkenColor.b, x.color.a));
				}
				else
				{
					for (int i = 0; i < texts.Length; i++)
					{
						texts[i].color = defaultTxtColors[i];
					}
				}
			}
		}

		/// <summary>
		/// Puts the material on every child Image; null gives them back their default material.
		/// </summary>
		public void SetGrayscale(Material material)
		{
			Array.ForEach(gameObject.GetComponentsInChildren<Image>(true), x => x.material = material);
		}

		public void SetName(string newName)
		{
			name = newName;

			ActionSound action = GetComponent<ActionSound>();

			if (action != null)
			{
				action.Param = newName;
			}
		}

		private void Update()
		{
			if (BackKeyClick &&
			    Interactable &&
			    Input.GetKeyDown(KeyCode.Escape) &&
			    Context.ComponentResolver.IsComponentActive(gameObject))
			{
				onClick.Invoke();
			}
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();

			// ImgMat is the copy made in Init, so it is destroyed along with the button.
			DestroyImmediate(ImgMat);
		}
	}
}
