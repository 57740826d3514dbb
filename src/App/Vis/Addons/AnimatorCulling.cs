namespace App.Vis.Addons
{
	using System.Collections.Generic;
	using Lib.Vis;
	using UnityEngine;

	/// <summary>
	/// Перестает проигрывать анимации, если рендерер визуала невидим на экране.
	/// </summary>
	public class AnimatorCulling : Addon
	{
		/// <summary>
		/// Связанный с аддоном визуал.
		/// </summary>
		public Visual Visual;

		/// <summary>
		/// Контекст битвы.
		/// </summary>
		public Context Context;

		/// <summary>
		/// Находится ли визуал в поле видимости камеры.
		/// </summary>
		private bool visualVisible = true;

		/// <summary>
		/// Триггеры, при которых аниматор выключается, пока визуал невидим.
		/// </summary>
		private List<string> culledTriggers = new List<string> { Defs.Triggers.Idle, Defs.Triggers.Move };

		/// <summary>
		/// Добавить аддон AnimatorCulling на визуал
		/// </summary>
		/// <param name="visual">Визуал</param>
		/// <param name="context">Контекст битвы</param>
		public static void Add(Visual visual, Context context)
		{
			// Only one AnimatorCulling per game object; calling Add again leaves the existing
			// addon and its subscriptions untouched.
			if (visual.gameObject.GetComponent<AnimatorCulling>() == null)
			{
				AnimatorCulling addon = visual.gameObject.AddComponent<AnimatorCulling>();

				visual.InsertAddon(addon);

				visual.AnimatorTriggerAction += addon.OnVisualAnimatorTrigger;
				visual.BecameInvisibleAction += addon.OnVisualBecameInvisible;
				visual.BecameVisibleAction += addon.OnVisualBecameVisible;

				// Visual is assigned after the handlers are subscribed, so an event raised in
				// between would compare against null and be ignored.
				addon.Visual = visual;
			}
		}

		/// <summary>
		/// Визуал стал видимым
		/// </summary>
		/// <param name="visual">Визуал</param>
		public void OnVisualBecameVisible(Visual visual)
		{
			if (visual == Visual)
			{
				visualVisible = true;

				SetAnimatorEnabled(true);
			}
		}

		/// <summary>
		/// Визуал стал невидимым
		/// </summary>
		/// <param name="visual">Визуал</param>
		public void OnVisualBecameInvisible(Visual visual)
		{
			if (visual == Visual)
			{
				visualVisible = false;

				// Going off screen stops the animator only while the current trigger is Idle or
				// Move; attacks and other triggers keep playing.
				SetAnimatorEnabled(!culledTriggers.Contains(Visual.AnimatorTrigger));
			}
		}

		/// <summary>
		/// Делает триггер анимации.
		/// </summary>
		/// <param name="visual">Визуал</param>
		/// <param name="trigger">Имя триггера</param>
		public void OnVisualAnimatorTrigger(Visual visual, string trigger)
		{
			// While visible every trigger plays; only when hidden does a new trigger decide
			// whether the animator runs.
			if (visual == Visual && !visualVisible)
			{
				SetAnimatorEnabled(!culledTriggers.Contains(trigger));
			}
		}

		/// <summary>
		/// Включение и отключение аниматора
		/// </summary>
		/// <param name="enabled">Включен ли аниматор</param>
		private void SetAnimatorEnabled(bool enabled)
		{
			// Writes only on change, so repeated events leave Animator.enabled alone when it
			// already holds the requested value.
			if (Visual.Animator.enabled != enabled)
			{
				Visual.Animator.enabled = enabled;
			}
		}
	}
}
