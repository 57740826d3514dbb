namespace App.Vis.Addons
{
	using UnityEngine;

	/// <summary>
	/// Аддон, отвечающий за шлейф у снаряда.
	/// </summary>
	public class ProjectileTrail : Addon
	{
		/// <summary>
		/// Имя трансформа начала трейла.
		/// </summary>
		private const string TrailTransformName = "Trail";

		/// <summary>
		/// Имя трансформа конца трейла.
		/// </summary>
		private const string TrailEndTransformName = "TrailEnd";

		/// <summary>
		/// Путь к префабу шлейфа.
		/// </summary>
		private const string PrefabPath = "Prefabs/Battle/Effects/ProjectileTrail";
		
		/// <summary>
		/// Ссылка на компонент шлейфа в префабе.
		/// </summary>
		public TrailRenderer trailRen;

		/// <summary>
		/// Добавить шлейф на снаряд.
		/// </summary>
		/// <param name="visual">Снаряд</param>
		/// <param name="context">Контекст битвы.</param>
		/// <returns>true - если шлейф был добавлен (у снаряда есть точка для шлейфа)</returns>
		public static bool Add(ProjectileVisual visual, Context context)
		{
			Transform trans = visual.Poi(TrailTransformName);
			var result = false;
			if (trans != null)
			{
				// Width is twice the distance between the Trail and TrailEnd points, for example
				// 0.3 apart gives 0.6; a prefab with Trail but no TrailEnd fails here.
				var trailSize = (visual.Poi(TrailEndTransformName).position - trans.position).magnitude * 2;
				var trailta = Object.Instantiate(Resources.Load(PrefabPath) as GameObject).GetComponent<ProjectileTrail>();
				trailta.name = TrailTransformName;
				trailta.trailRen.startWidth = trailSize;
				trailta.trailRen.endWidth = trailSize * 0.5f;
				// Parented after instantiation, so the trail keeps its world position until x and
				// y are zeroed below; z is kept.
				trailta.transform.SetParent(trans);

				var vec = trailta.transform.localPosition;
				vec.x = 0;
				vec.y = 0;
				trailta.transform.localPosition = vec;

				visual.InsertAddon(trailta);
				result = true;
			}

			return result;
		}
	}
}
