namespace App.Vis.Addons
{
	using Lib.Vis;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Компонент отвечает за определение видимости визуала и методы на его изменение.
	/// </summary>
	public class VisibilityComponent : Addon
	{
		/// <summary>
		/// Становится ли визуал видимым.
		/// </summary>
		public System.Action BecameVisibleAction;

		/// <summary>
		/// Становится ли визуал невидимым.
		/// </summary>
		public System.Action BecameInvisibleAction;

		/// <summary>
		/// Визуал, к котоырому прикреплен аддон.
		/// </summary>
		public Visual Visual;

		/// <summary>
		/// Компонент указывает какие спрайты учитывать для определения видимости.
		/// </summary>
		public List<SpriteVisibility> SpriteVisibilities;

		/// <summary>
		/// Виден ли визуал на экране (учитывается каждый спрайт на своем слое).
		/// </summary>
		public bool Visible
		{
			get
			{
				// True only when every tracked sprite is visible; an empty list also gives true.
				return SpriteVisibilities.TrueForAll(x => x.IsVisible);
			}
		}

		/// <summary>
		/// Добавить компонент на визуал
		/// </summary>
		/// <param name="visual">Визуал.</param>
		/// <param name="context">Контекст битвы.</param>
		public static void Add(Visual visual, Context context)
		{
			if (visual.gameObject.GetComponent<VisibilityComponent>() == null)
			{
				var visibilityComonent = visual.gameObject.AddComponent<VisibilityComponent>();

				SpriteRenderer leftRenderer = null;
				SpriteRenderer rightRenderer = null;

				// Visibility is judged by the leftmost and rightmost sprites, the visual's
				// horizontal edges, not by every sprite.
				var pair = VisibilityComponent.GetSideSprites(visual, ref leftRenderer, ref rightRenderer);
				// Without both edge sprites the component stays on the object but has no list and
				// is never registered or wired.
				if (leftRenderer != null && rightRenderer != null)
				{
					visibilityComonent.SpriteVisibilities = new List<SpriteVisibility>
					{
						leftRenderer.gameObject.AddComponent<SpriteVisibility>(),
						rightRenderer.gameObject.AddComponent<SpriteVisibility>()
					};

					visual.InsertAddon(visibilityComonent);

					for (int i = 0; i < visibilityComonent.SpriteVisibilities.Count; i++)
					{
						visibilityComonent.SpriteVisibilities[i].BecameVisibleAction += visibilityComonent.OnVisible;
						visibilityComonent.SpriteVisibilities[i].BecameInvisibleAction += visibilityComonent.OnInvisible;
					}

					visibilityComonent.BecameVisibleAction += visual.OnBecameVisible;
					visibilityComonent.BecameInvisibleAction += visual.OnBecameInvisible;

					// Init runs last so the events it may raise already reach this component and
					// the visual.
					for (int i = 0; i < visibilityComonent.SpriteVisibilities.Count; i++)
					{
						visibilityComonent.SpriteVisibilities[i].Init();
					}
				}
			}
		}

		/// <summary>
		/// Вызывается если спрайт стал видиимым.
		/// </summary>
		/// <param name="spriteVis">Спрайт.</param>
		public void OnVisible(SpriteVisibility spriteVis)
		{
			// Any one edge sprite becoming visible makes the whole visual visible.
			if (this.BecameVisibleAction != null)
			{
				this.BecameVisibleAction.Invoke();
			}
		}

		/// <summary>
		/// Вызывается если спрайт стал невиидимым
		/// </summary>
		/// <param name="spriteVis">Спрайт.</param>
		public void OnInvisible(SpriteVisibility spriteVis)
		{
			// The visual counts as hidden only once no edge sprite is visible.
			for (int i = 0; i < this.SpriteVisibilities.Count; i++)
			{
				if (this.SpriteVisibilities[i].IsVisible)
				{
					return;
				}
			}
								
			if (this.BecameInvisibleAction != null)
			{
				this.BecameInvisibleAction.Invoke();
			}
		}

		#region POI

		/// <summary>
		/// Найти крайний левый и крайний правый спрайты визуала.
		/// </summary>
		/// <param name="visual">Визуал.</param>
		/// <param name="leftRen">Крайний левый спрайт.</param>
		/// <param name="rightRen">Крайний правый спрайт.</param>
		/// <returns>Пара из левого и правого спрайтов.</returns>
		public static KeyValuePair<SpriteRenderer, SpriteRenderer> GetSideSprites(Visual visual, ref SpriteRenderer leftRen, ref SpriteRenderer rightRen)
		{
			// Start at the opposite extremes so the first sprite with a sprite set always becomes
			// the left candidate.
			var minX = float.MaxValue;
			var maxX = float.MinValue;

			SpriteRenderer leftElement = null;
			SpriteRenderer rightElement = null;

			for (int i = 0; i < visual.CommonReset.Sprites.Count; i++)
			{
				SpriteRenderer reference = visual.CommonReset.Sprites[i];
				// Renderers without a sprite have no useful bounds and are skipped.
				if (reference.sprite == null)
				{
					continue;
				}

				float min = reference.bounds.min.x;
				float max = reference.bounds.max.x;

				// Each sprite is checked for both edges, so a single sprite is both left and right.
				if (min < minX)
				{
					minX = min;
					leftElement = reference;
				}

				if (max > maxX)
				{
					maxX = max;
					rightElement = reference;
				}
			}

			rightRen = rightElement;
			leftRen = leftElement;

			return new KeyValuePair<SpriteRenderer, SpriteRenderer>(leftElement, rightElement);
		}

		#endregion
	}
}
