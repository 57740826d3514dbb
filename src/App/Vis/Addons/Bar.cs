namespace App.Vis.Addons
{
	using System;
	using Lib.Vis;
	using UnityEngine;

	/// <summary>
	/// Скрипт анимирует колбу здоровья для юнитов.
	/// </summary>
	public class Bar : Addon
	{
		/// <summary>
		/// Трансформ отвечающий за заполнение колбы.
		/// </summary>
		[SerializeField]
		private UnityEngine.Transform fillTransform;

		/// <summary>
		/// Анимации заполнения колбы.
		/// </summary>
		[SerializeField]
		private Animator animator;

		/// <summary>
		/// Визуал, которому принадлежит колба.
		/// </summary>
		[NonSerialized]
		public Visual Visual;

		/// <summary>
		/// Трансформ на юните, к которому привязывается колба здоровья.
		/// </summary>
		public UnityEngine.Transform RootTransform;

		/// <summary>
		/// Контекст битвы.
		/// </summary>
		public Context Context;

		/// <summary>
		/// Анимация появления колбы за секунду.
		/// </summary>
		public Lib.SimpleFloatAnimation FadeInAnim;

		/// <summary>
		/// Сделать колбу видимой.
		/// </summary>
		public void Show()
		{
			this.gameObject.SetAlpha(1f);
		}

		/// <summary>
		/// Проигрывает анимацию заполнения колбы
		/// </summary>
		public void Bumb()
		{
			this.animator.SetTrigger("bump");
		}

		/// <summary>
		/// Сделать колбу невидимой.
		/// </summary>
		public void Hide()
		{
			this.gameObject.SetAlpha(0f);
		}

		/// <summary>
		/// Установить длину заполнения колбы в зависимости от параметра.
		/// </summary>
		/// <param name="value">Значение.</param>
		public void Set(float value)
		{
			Vector3 scale = this.fillTransform.localScale;
			scale.x = value;
			this.fillTransform.localScale = scale;
		}

		/// <summary>
		/// Сделать колбу здоровья на юните, если юнит не имеет свою колбу и у юнита есть трансформ, отвечающий за отображение хп.
		/// </summary>
		/// <param name="visual">Юнит.</param>
		/// <param name="context">Контекст боя.</param>
		/// <param name="showWithDelay">Если true - колба будет показана через 1 секунду.</param>
		/// <returns>Возвращает true если у юнита не было колбы здоровья.</returns>
		public static bool Add(Visual visual, Context context, bool showWithDelay = false)
		{
			bool result = false;

			// A bar is only built when the visual opts in and its prefab exposes the Bar point;
			// otherwise nothing is added and false is returned.
			if (visual.UseHealthBar)
			{
				UnityEngine.Transform root = visual.Poi(Defs.Poi.Bar);

				if (root != null)
				{
					Bar addon = visual.GetAddon<Bar>();
					if (addon == null)
					{
						GameObject prefab = visual.Prototype.HealthBar;

						// A prototype without its own bar prefab falls back to the shared battle
						// bar prefab, with a warning.
						if (prefab == null)
						{
							Dbg.Log.Warning("Bar.Add() on visual " + visual.name + " no healhbar define in prototype " + visual.Prototype.name);
							prefab = context.ResourceManager.LoadPrefab("Prefabs/Battle/Bar");
						}

						if (prefab != null)
						{
							addon = context.ResourceManager.Instantiate(prefab, true).GetComponent<Bar>();
							addon.transform.SetParent(visual.transform);
							addon.RootTransform = root;
							addon.transform.localScale = Vector3.one;
							addon.Visual = visual;
							addon.Context = context;

							visual.InsertAddon(addon);

							result = true;
						}
					}

					// The delayed show also applies to an existing bar; Invoke calls Show by name
					// after one second, so renaming Show breaks it silently.
					if (showWithDelay && addon != null)
					{
						addon.Hide();
						addon.Invoke("Show", 1f);
					}

					// Runs even when the bar already existed, re-sorting it above the unit each
					// time Add is called.
					if (addon != null)
					{
						visual.gameObject.SetSortingOrderOffsetAbove(addon.gameObject);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Обновить положение колбы здоровья на юните
		/// </summary>
		private void LateUpdate()
		{
			// The bar is parented to the visual but follows the Bar point every frame, after
			// animation has moved it.
			this.transform.position = this.RootTransform.position;

			// When the unit is mirrored the bar's local x is flipped back, keeping it unmirrored;
			// for example lossy x -1 becomes +1.
			if (this.transform.lossyScale.x < 0f)
			{
				var newScale = this.transform.localScale;
				newScale.x *= -1f;
				this.transform.localScale = newScale;
			}
		}

		/// <summary>
		/// Обновляет значение колбы согласно значению здоровья
		/// </summary>
		public void UpdateHealth()
		{
			// Fill is the health fraction, for example 30 of 120 gives 0.25; a max of zero or less
			// gives an empty bar instead of dividing by zero.
			float value = this.Visual.MaxHealth > 0 ? (float)this.Visual.Health / (float)this.Visual.MaxHealth : 0f;
			this.Set(value);
		}
	}
}
