namespace App.Vis.Addons
{
	using System;

	using UnityEngine;

	using Lib.Vis;

	/// <summary>
	/// Аддон отвечающий за изменения материала визуала на материал вызываемого фильтра.
	/// </summary>
	public class ColorFilterAddon : Addon
	{
		/// <summary>
		/// Визуал, на котором висит аддон.
		/// </summary>
		[NonSerialized]
		public Visual Visual;

		/// <summary>
		/// База с самими фильтрами.
		/// </summary>
		public ColorFilterDb ColorFilterDb;

		/// <summary>
		/// Выбранный фильтр.
		/// </summary>
		public ColorFilterDb.Filter Filter;

		/// <summary>
		/// Контекст битвы.
		/// </summary>
		public Context Context;

		/// <summary>
		/// Добавить аддон на визуал.
		/// </summary>
		/// <param name="visual">Визуал.</param>
		/// <param name="context">Контекст битвы.</param>
		public static void Add(Visual visual, Context context)
		{
			if (visual.gameObject.GetComponent<ColorFilterAddon>() == null)
			{
				var addon = visual.gameObject.AddComponent<ColorFilterAddon>();
				visual.InsertAddon(addon);
				addon.Visual = visual;
				addon.Context = context;

				// The filter database is loaded once per addon here; every Recolor relies on it
				// being set.
				addon.ColorFilterDb = context.ResourceManager.LoadPrefab("Prefabs/Battle/ColorFilterDb").GetComponent<ColorFilterDb>();
			}
		}

		/// <summary>
		/// Изменяет визуал согласно выбранному фильтру.
		/// </summary>
		public void Recolor()
		{
			this.Recolor(this.Filter); 
		}

		/// <summary>
		/// Перекрасить визуал согласно заданному цвету.
		/// </summary>
		/// <param name="color">x - red, y - green, z - blue.</param>
		public void Recolor(Vector3 color)
		{
			// A new material instance per call, shared by all sprites of the visual, so the tint
			// does not change the database's material for other units.
			var material = new Material(this.ColorFilterDb.filterMaterial);
			this.Visual.CommonReset.Sprites.ForEach(x =>
			{
				x.SetMaterial(material);
				// The three channel multipliers are written after the material is assigned, so
				// they land on the new instance.
				x.SetMaterialVector3("_RMod", color.x, "_GMod", color.y, "_BMod", color.z);
			});
		}

		/// <summary>
		/// Изменяет визуал согласно фильтру по его названию.
		/// </summary>
		/// <param name="filterName">Название фильтра.</param>
		public void Recolor(string filterName)
		{
			// An unknown filter name does nothing; the sprites keep whatever material they have.
			var filter = this.ColorFilterDb.Filters.Find(x => x.Name == filterName);
			if (filter != null)
			{
				this.Recolor(filter);
			}
		}
		
		/// <summary>
		/// Изменяет визуал согласно фильтру.
		/// </summary>
		private void Recolor(ColorFilterDb.Filter colorFilter)
		{
			if (colorFilter != null)
			{
				var material = new Material(this.ColorFilterDb.filterMaterial);
				this.Visual.CommonReset.Sprites.ForEach(x =>
				{
					x.SetMaterial(material);
					x.SetMaterialVector3("_RMod", colorFilter.ColorMod.x, "_GMod", colorFilter.ColorMod.y, "_BMod", colorFilter.ColorMod.z);
				});
			}
		}

		/// <summary>
		/// Повесить оригинальный материал на визуал (снять фильтр).
		/// </summary>
		public void SetOriginal()
		{
			// Reverts through the game object rather than the sprite list, so every renderer under
			// it gets the original material.
			this.Visual.gameObject.SetMaterial(this.ColorFilterDb.originalMaterial);
		}
	}
}
