namespace App.Vis.Addons
{
	using UnityEngine;

	using Lib.Vis;

	/// <summary>
	/// Аддон, отвечающий за появления иконки на визуале.
	/// </summary>
	public class Icon : Addon
	{
		/// <summary>
		/// Трансформ, указывающий где появится иконка.
		/// </summary>
		public UnityEngine.Transform RootTransform;

		/// <summary>
		/// Визуал, к которому привязана иконка.
		/// </summary>
		public Visual Visual;

		/// <summary>
		/// Контекст битвы.
		/// </summary>
		public Context Context;

		/// <summary>
		/// Иконка, висящая на визуале.
		/// </summary>
		private GameObject icon;

		/// <summary>
		/// Имя трансформа, отвечающего за иконку в префабах визуалов.
		/// </summary>
		private const string IconTransformName = "icon";

		/// <summary>
		/// Установить новую иконку.
		/// </summary>
		/// <param name="icon">Новая иконка. </param>
		public void Set(UnityEngine.GameObject icon)
		{
			// Without an icon point the icon is neither parented nor remembered, and stays
			// wherever the caller put it.
			if (this.RootTransform == null)
			{
				return;
			}

			icon.transform.SetParent(this.RootTransform);
			// The icon sits exactly on the icon point at unit scale, whatever its previous parent.
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;

			this.icon = icon;
		}

		/// <summary>
		/// Убрать иконку.
		/// </summary>
		public void Remove()
		{
			if (this.icon != null)
			{
				// The reference is not cleared, so LateUpdate keeps checking it; Unity's null
				// check turns false once the object is destroyed.
				Destroy(this.icon);
			}
		}

		/// <summary>
		/// Обновление иконки на каждом кадре.
		/// </summary>
		private void LateUpdate()
		{
			if (this.icon != null)
			{
				// World rotation is reset every frame so the icon stays upright while the unit
				// rotates.
				this.icon.transform.eulerAngles = Vector3.zero;
			}
		}

		/// <summary>
		/// Добавить аддон IconAddon на визуал, если у визуала нет такого аддона.
		/// </summary>
		/// <param name="visual">Визуал.</param>
		/// <param name="context">Контекст битвы.</param>
		/// <returns>Был ли добавлен аддон.</returns>
		public static bool Add(Visual visual, Context context)
		{
			bool result = false;

			if (visual.GetAddon<Icon>() != null)
			{
				return result;
			}

			// The icon point may be missing; the addon is still added, and Set then ignores every
			// icon.
			UnityEngine.Transform root = visual.Poi(IconTransformName);

			// The addon lives on its own child object, so duplicates are found through GetAddon
			// rather than GetComponent.
			GameObject iconContainer = new GameObject("iconContainer");
			Icon addon = iconContainer.AddComponent<Icon>();

			iconContainer.transform.SetParent(visual.gameObject.transform);
			addon.transform.localPosition = Vector3.zero;
			addon.RootTransform = root;

			visual.InsertAddon(addon);
			addon.Context = context;
			addon.Visual = visual;

			result = true;

			return result;
		}
	}
}
