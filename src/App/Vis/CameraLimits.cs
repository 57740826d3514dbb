using UnityEngine;
using System;
using System.Linq;

namespace App.Vis
{
	/// <summary>
	/// Ограничения на перемещение камеры.
	/// </summary>
	public class CameraLimits
	{
		/// <summary>
		/// Правая граница карты.
		/// </summary>
		public UnityEngine.Transform rightTrans { get; set; }

		/// <summary>
		/// Левая граница карты.
		/// </summary>
		private UnityEngine.Transform leftTrans;

		/// <summary>
		/// Камера.
		/// </summary>
		private BattleCam cam;

		/// <summary>
		/// Overriding minimal value for zoomMin.
		/// </summary>
		public bool UseCustomMinZoom { get; set; }

		public float CustomMinZoomValue
		{
			get;
			set;
		}

		/// <summary>
		/// Максимальный зум у камеры.
		/// </summary>
		public float ZoomMax { get; set; }

		/// <summary>
		/// Дистанция камеры от края карты.
		/// </summary>
		public float LeftSpace { get; set; }

		/// <summary>
		/// Дистанция камеры от края карты.
		/// </summary>
		public float RightSpace { get; set; }

		/// <summary>
		/// Левое ограничение для позиции камеры.
		/// </summary>
		public float XMin
		{
			get
			{
				// The camera centre stays half a view width inside the left edge, widened by
				// LeftSpace; for example edge 0, width 10, space 1 gives 4.
				return this.leftTrans.position.x + this.cam.Size.x * 0.5f - LeftSpace;
			}
		}

		/// <summary>
		/// Правое ограничение для позиции камеры.
		/// </summary>
		public float XMax
		{
			get
			{
				return this.rightTrans.position.x - this.cam.Size.x * 0.5f + RightSpace;
			}
		}

		/// <summary>
		/// Ограничение зума камеры, при котором видна вся карта.
		/// </summary>
		public float ZoomMin
		{
			get
			{
				// Size that fits the map width plus both spaces; for example width 20, spaces 1
				// and 1, aspect 2 gives 5.5.
				return (UseCustomMinZoom ? CustomMinZoomValue : (Math.Abs(rightTrans.position.x - leftTrans.position.x) + LeftSpace + RightSpace)) * (1.0f / cam.Aspect) * 0.5f;
			}
		}

		/// <summary>
		/// Ограничевает камеру в пределах левой и правой границы карты.
		/// </summary>
		/// <param name="pos">Позиция камера.</param>
		/// <returns>Новая позиция камеры.</returns>
		public Vector3 ClampCameraPosition(Vector3 pos)
		{
			// If the view is wider than the allowed span, XMin exceeds XMax and XMax wins.
			pos.x = Mathf.Min(Mathf.Max(this.XMin, pos.x), this.XMax);

			return pos;
		}

		/// <summary>
		/// Ограничевает зум камеры по максимуму и минимуму.
		/// </summary>
		/// <param name="zoom">Значение зума камер.</param>
		/// <returns>Новое значение зума камеры.</returns>
		public float ClampCameraZoom(float zoom)
		{
			// ZoomMax is the smaller size; if ZoomMin is below it, ZoomMin wins.
			zoom = Math.Max(this.ZoomMax, zoom);
			zoom = Math.Min(zoom, ZoomMin);

			return zoom;
		}

		/// <summary>
		/// Инициализирует состояние ограничений на камеру.
		/// </summary>
		/// <param name="cam">Вид камеры битвы.</param>
		/// <param name="leftTrans">Трансформ левой границы карты.</param>
		/// <param name="leftSpace">Дистанция камеры от левого края карты.</param>
		/// <param name="rightTrans">Трансформ правой границы карты.</param>
		/// <param name="rightSpace">Дистанция камеры от правого края карты.</param>
		/// <param name="zoomMax">Максимальный зум камеры.</param>
		public CameraLimits(BattleCam cam, UnityEngine.Transform leftTrans, float leftSpace, UnityEngine.Transform rightTrans, float rightSpace, float zoomMax)
		{
			this.leftTrans = leftTrans;
			this.rightTrans = rightTrans;
			this.LeftSpace = leftSpace;
			this.RightSpace = rightSpace;
			this.cam = cam;
			this.ZoomMax = zoomMax;
		}
	}
}
