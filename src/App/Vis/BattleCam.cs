namespace App.Vis
{
	using System.Collections.Generic;
	using System.Linq;

	using UnityEngine;

	using Lib.Ui.Evt;
	using System;

	/// <summary>
	/// Класс камеры для битвы.
	/// </summary>
	public class BattleCam : ICamera
	{
		#region Свойства и ссылки

		/// <summary>
		/// Камеры битвы: основная и камеры параллакса.
		/// </summary>
		public List<Camera> cameras;

		/// <summary>
		/// Ограничения на передвижения камеры.
		/// </summary>
		public CameraLimits Limits { get; set; }

		/// <summary>
		/// Слои параллакса.
		/// </summary>
		public List<ParallaxLayer> Layers { get; set; }

		/// <summary>
		/// Флаг, нужно ли менять позицию объектов для параллакса при изменении позиции камеры.
		/// </summary>
		private bool parallaxShiftEnabled = true;

		/// <summary>
		/// Флаг, нужно ли менять позицию объектов для параллакса при изменении позиции камеры.
		/// </summary>
		public bool ParallaxShiftEnabled
		{
			get
			{
				return this.parallaxShiftEnabled;
			}
			set
			{
				this.parallaxShiftEnabled = value;
			}
		}

		/// <summary>
		/// Трансформ, вокруг которого будем зумить камеру.
		/// </summary>
		public Transform CameraZoomLineInWorldTransform { get; set; }

		/// <summary>
		/// Класс, объединяющий всю информацию для описания состояния камеры.
		/// </summary>
		public class Speed
		{
			/// <summary>
			/// Скорость камеры.
			/// </summary>
			public float Magnitude;
			
			/// <summary>
			/// Направление камеры.
			/// </summary>
			public Vector3 Dir;
		}

		/// <summary>
		/// Текущая скорость камеры.
		/// </summary>
		private Speed speed;

		/// <summary>
		/// Текущая скорость камеры.
		/// </summary>
		public Speed CurrSpeed
		{
			get
			{
				return this.speed;
			}
			set
			{
				this.speed = value;
			}
		}

		/// <summary>
		/// Текущий зум камеры.
		/// </summary>
		public float Zoom
		{
			get
			{
				return this.Main.orthographicSize;
			}
		}

		/// <summary>
		/// Начальная позиция камеры.
		/// </summary>
		public Vector3 InitialPos { get; set; }

		/// <summary>
		/// Вид камеры в мировых координатах.
		/// </summary>
		public Vector2 Size
		{
			get
			{
				return new Vector2(this.Aspect * this.OrthographicSize * 2.0f, this.OrthographicSize * 2.0f);
			}
		}

		/// <summary>
		/// Координата камеры, находящаяся в нижнем левом углу.
		/// </summary>
		public Vector3 MinCoords
		{
			get
			{
				return new Vector3(this.Position.x - this.Size.x * 0.5f, this.Position.y - this.Size.y * 0.5f);
			}
		}

		/// <summary>
		/// Координата камеры, находящаяся в правом верхнем углу.
		/// </summary>
		public Vector3 MaxCoords
		{
			get
			{
				return new Vector3(this.Position.x + this.Size.x * 0.5f, this.Position.y + this.Size.y * 0.5f);
			}
		}

		/// <summary>
		/// Перобразование вектора из экранных координат в мировые.
		/// </summary>
		/// <param name="screenVec">Вектор на экране.</param>
		/// <returns>Вектор в мировых координатах.</returns>
		public Vector3 ScreenToWorldDir(Vector2 screenVec)
		{
			// Difference of two converted points, so camera position cancels and only the screen
			// vector's world length and direction remain.
			return this.Main.ScreenToWorldPoint(new Vector3(screenVec.x, screenVec.y, 0)) - this.Main.ScreenToWorldPoint(Vector3.zero);
		}

		/// <summary>
		/// Поворот камеры (В градусах).
		/// </summary>
		public float Rotation
		{
			get
			{
				// Index 0 is always the main camera, put there by the constructor; parallax
				// cameras follow.
				return this.cameras[0].transform.localEulerAngles.z;
			}
		}

		/// <summary>
		/// Позиция камеры.
		/// </summary>
		public Vector3 Position
		{
			get
			{
				return this.cameras[0].transform.position;
			}
		}

		/// <summary>
		/// Ортографический размер камеры.
		/// </summary>
		public float OrthographicSize
		{
			get
			{
				return this.cameras[0].orthographicSize;
			}

			set
			{
				// Size is written to every camera, parallax ones included, unlike ZoomBy which
				// scales parallax cameras at their own rate.
				for (int i = 0; i < cameras.Count; i++)
				{
					this.cameras[i].orthographicSize = value;
				}
			}
		}

		/// <summary>
		/// Соотношения сторон экрана. Например, 1.33 (4:3)
		/// </summary>
		public float Aspect
		{
			get
			{
				return this.cameras[0].aspect;
			}
		}

		/// <summary>
		/// Основная камера битвы.
		/// </summary>
		public Camera Main
		{
			get
			{
				return this.cameras[0];
			}
		}

		#endregion

		#region Инициализация

		/// <summary>
		/// Инициализирует состояние камеры.
		/// </summary>
		/// <param name="mainCam">Основная камера.</param>
		/// <param name="paralaxCameras">Камеры параллакса.</param>
		public BattleCam(UnityEngine.Camera mainCam, List<UnityEngine.Camera> paralaxCameras)
		{
			this.InitialPos = mainCam.transform.position;

			// Main camera first; Main, Position, Aspect and Rotation all read index 0.
			this.cameras = new List<UnityEngine.Camera>(1 + paralaxCameras.Count)
			{
				mainCam
			};

			this.speed = new Speed();

			for (int i = 0; i < paralaxCameras.Count; i++)
			{
				this.cameras.Add(paralaxCameras[i]);
			}

			// Layers are found by scene search once here; layers created later are not tracked.
			this.InitParallaxLayers();
		}

		#endregion

		#region Трансформация камеры

		/// <summary>
		/// Перобразование из вьюпорта в мировые координаты.
		/// </summary>
		/// <param name="viewPort">Точка.</param>
		/// <returns>Новая точка.</returns>
		public Vector3 ViewPortToWorldPoint(Vector3 viewPort)
		{
			return this.cameras[0].ViewportToWorldPoint(viewPort);
		}

		/// <summary>
		/// Смещает камеру на указанный вектор.
		/// </summary>
		/// <param name="dir">Вектор смещения камеры.</param>
		/// <param name="useLimits">Применять ли ограничения на перемещение камеры.</param>
		public void Shift(Vector3 dir, bool useLimits)
		{
			Vector3 pos = this.Position;
			pos += dir;

			this.SetPosition(pos, useLimits);
		}

		/// <summary>
		/// Устанавливает выбранный поворот камеру вокруг оси z.
		/// </summary>
		/// <param name="rotZ">Поворот камеры.</param>
		public void SetRotation(float rotZ)
		{
			Vector3 trans = this.Main.gameObject.transform.localEulerAngles;
			trans.z = rotZ;
			// Only the main camera is rotated; parallax cameras keep their rotation.
			this.Main.gameObject.transform.localEulerAngles = trans;
		}

		/// <summary>
		/// Устанавливает камере позицию на указанную точку.
		/// </summary>
		/// <param name="pos">Точка.</param>
		/// <param name="useLimits">Применять ли ограничения на перемещение камеры.</param>
		public void SetPosition(Vector3 pos, bool useLimits)
		{
			var lastPosition = Position;

			// Limits must be set before any call with useLimits true.
			pos = useLimits ? this.Limits.ClampCameraPosition(pos) : pos;
			this.Main.transform.position = pos;

			// Parallax layers move by the actual x change after clamping, not the requested one.
			var displacement = Position.x - lastPosition.x;
			this.ApplyCameraMoveOnParallaxLayers(displacement);
		}

		/// <summary>
		/// Если камера на левой ограничивающей точке.
		/// </summary>
		/// <returns>На левой ли точке.</returns>
		public bool IsCameraLeft()
		{
			return Math.Abs(this.Main.transform.position.x - Limits.XMin) < 0.1f;
		}

		/// <summary>
		/// Если камера на правой ограничивающей точке.
		/// </summary>
		/// <returns>На правой ли точке.</returns>
		public bool IsCameraRight()
		{
			return Math.Abs(this.Main.transform.position.x - Limits.XMax) < 0.1f;
		}

		/// <summary>
		/// Перобразование из мировых координат в координаты вьюпорта.
		/// </summary>
		/// <param name="pos">Точка.</param>
		/// <returns>Новая точка.</returns>
		public Vector3 ViewportCoord(Vector3 pos)
		{
			return this.Main.WorldToViewportPoint(pos);
		}

		/// <summary>
		/// Устанавливает указанный зум камеры.
		/// </summary>
		/// <param name="zoom">Зум камеры.</param>
		/// <param name="center">Точка, вокруг которой зумим камеру.</param>
		/// <param name="useLimits">Применять ли ограничения на перемещение камеры.</param>
		public void SetZoom(float zoom, Vector3 center, bool useLimits)
		{
			float delta = zoom - this.Main.orthographicSize;
			this.ZoomBy(delta, center, useLimits);
		}

		/// <summary>
		/// Устанавливает указанный зум камеры.
		/// </summary>
		/// <param name="zoom">Зум камеры.</param>
		/// <param name="useLimits">Применять ли ограничения на перемещение камеры.</param>
		public void SetZoom(float zoom, bool useLimits)
		{
			float delta = zoom - this.Main.orthographicSize;
			this.ZoomBy(delta, useLimits);
		}

		/// <summary>
		/// Зумим камеру вокруг указанной точки.
		/// </summary>
		/// <param name="delta">Насколько увеличить зум.</param>
		/// <param name="center">Трансформ, вокруг которого зумить камеру.</param>
		/// <param name="useLimits">Применять ли ограничения на перемещение камеры.</param>
		public void ZoomBy(float delta, Vector3 center, bool useLimits)
		{
			// The point's offset is measured in screen halves, for example 2 units right with size
			// 5 and aspect 2 gives 0.2.
			float pdx = center.x - this.Position.x;
			float pdy = center.y - this.Position.y;
			float dx = pdx / (this.Main.orthographicSize * this.Main.aspect);
			float dy = pdy / this.Main.orthographicSize;
			var ddelta = new Vector3(dx, dy, 0.0f);

			float sizeprev = this.Main.orthographicSize;
			this.ZoomBy(delta, useLimits);
			float size = this.Main.orthographicSize;
			float csize = size - sizeprev;
			var cv = new Vector3(csize * this.Main.aspect, csize, 0.0f);

			// Shifting by that fraction of the size change keeps the chosen point at the same
			// screen spot; unclamped so it is not pulled away.
			this.Shift(-new Vector3(ddelta.x * cv.x, ddelta.y * cv.y, 0.0f), false);
		}

		/// <summary>
		/// Обновляется каждый кадр.
		/// </summary>
		public void Update()
		{
			for (int i = 0; i < Layers.Count; i++)
			{
				Vector3 pos = Layers[i].Position;
				if (Layers[i].Align == ParallaxLayer.Alignment.Top)
				{
					// Top and Bottom layers are pinned to the viewport's top or bottom edge in
					// world y each frame.
					pos.y = ViewPortToWorldPoint(Vector3.up).y;
					Layers[i].Position = pos;
				}
				else if (Layers[i].Align == ParallaxLayer.Alignment.Bottom)
				{		
					pos.y = ViewPortToWorldPoint(Vector3.zero).y;
					Layers[i].Position = pos;
				}
			}

			// Momentum decays by one world unit per second of frame time until it reaches zero.
			if (this.CurrSpeed.Magnitude > 0)
			{
				this.Shift(this.CurrSpeed.Dir * this.CurrSpeed.Magnitude, true);
				var accel = Time.deltaTime * 1.0f;
				this.CurrSpeed.Magnitude = Mathf.Max(0, this.CurrSpeed.Magnitude - accel);
			}
		}

		/// <summary>
		/// Зумит камеру на указанное значение.
		/// </summary>
		/// <param name="delta">Значение на которое зумим камеру.</param>
		/// <param name="useLimits">Применять ли ограничения на перемещение камеры.</param>
		public void ZoomBy(float delta, bool useLimits)
		{
			float oldZoom = this.Main.orthographicSize;
			float zoom = oldZoom;
			zoom += delta;
			float unclampedZoom = zoom;

			if (useLimits)
			{
				zoom = this.Limits.ClampCameraZoom(zoom);
			}

			// Delta is reduced to the change actually applied, so parallax cameras below stop at
			// the same limit as the main one.
			delta -= unclampedZoom - zoom;

			// Сообщаем о достижении лимита столкновения.
			if (zoom == Limits.ZoomMax && System.Math.Abs(delta) > 0.0001f)
			{
				new Lib.Ui.Evt.Event(Types.ZoomLimit, "max", null).Send();
			}
			// Минимум определяется с погрешностью.
			else if (System.Math.Abs(zoom - Limits.ZoomMin) < 0.01f)
			{
				new Lib.Ui.Evt.Event(Types.ZoomLimit, "min", null).Send();
			}

			// Нас интересует позиция зум точки относительно камеры как во вьюпорте.
			// Это легче всего получить через мировые координаты.
			var vpZoomLineCenterPrev = this.Main.WorldToViewportPoint(this.CameraZoomLineInWorldTransform.position);

			// Высчитываем и задаём новый размер камеры.
			this.Main.orthographicSize = zoom;

			var prePos = Main.transform.position;
			// A new size changes the view width and so XMin and XMax; the position is clamped
			// again for the new width.
			Main.transform.position = useLimits ? Limits.ClampCameraPosition(Main.transform.position) : Main.transform.position;
			var displacement = Position.x - prePos.x;
			this.ApplyCameraMoveOnParallaxLayers(displacement);

			var vpZoomLineCenterNew = this.Main.WorldToViewportPoint(this.CameraZoomLineInWorldTransform.position);

			// Теперь нам нужно сдвинуть камеру так, чтобы она оказана в исходном положении относительно точки зума.
			Vector3 curPos = this.Main.transform.position;
			// Corrects only y, keeping the zoom line at the same vertical viewport position; x is
			// left to the clamp.
			curPos.y += this.Main.ViewportToWorldPoint(vpZoomLineCenterNew).y - this.Main.ViewportToWorldPoint(vpZoomLineCenterPrev).y;
			this.Main.transform.position = curPos;

			// Needs the new orthographic size, which feeds zoomProgress.
			this.AlignFrontParallaxLayers();

			for (int i = 0; i < this.Layers.Count; ++i)
			{
				var camera = this.Layers[i].Camera;
				if (camera != null && camera != this.Main)
				{
					vpZoomLineCenterPrev = camera.WorldToViewportPoint(this.CameraZoomLineInWorldTransform.position);

					oldZoom = camera.orthographicSize;
					var pspeed = this.Layers[i].ZoomSpeed < 0 ? this.Layers[i].Speed : this.Layers[i].ZoomSpeed;
					// The Fg0 layer zooms at the main camera's rate; others use ZoomSpeed, or
					// Speed when ZoomSpeed is negative.
					var speed = this.Layers[i].Order == ParallaxLayer.OrderType.Fg0 ? 1 : pspeed;
					zoom = oldZoom;
					zoom += delta * speed;
					camera.orthographicSize = zoom;

					vpZoomLineCenterNew = camera.WorldToViewportPoint(this.CameraZoomLineInWorldTransform.position);
				}
			}
		}

		#endregion

		#region Parallax

		/// <summary>
		/// Смещение камеры для параллакса.
		/// </summary>
		/// <param name="cameMoveDist">Насколько смещаем.</param>
		public void ApplyCameraMoveOnParallaxLayers(float cameMoveDist)
		{
			if(ParallaxShiftEnabled)
			{
				for (int i = 0; i < this.Layers.Count; ++i)
				{
					Vector3 pos = this.Layers[i].Position;
					// A Speed of 1 makes the layer keep pace with the camera, 0 makes it follow
					// fully; for example a 2-unit move at Speed 0.25 moves it 1.5.
					pos.x += cameMoveDist * (1 - Layers[i].Speed); //When Slave CAM moves right, need to make Parallax layer(smth passive background) move reverse in respect of Cam

					this.Layers[i].Position = pos;

					for (int j = 0; j < this.Layers[i].MicroParalaxObjects.Count; ++j)
					{
						this.Layers[i].MicroParalaxObjects[j].Shift(cameMoveDist);
					}
				}
			}
		}

		/// <summary>
		/// Сдвигает передний слой параллакса по вертикали в зависимости от зума.
		/// </summary>
		private void AlignFrontParallaxLayers()
		{
			var main = this.Layers.Find(x => x.Order == ParallaxLayer.OrderType.Fg0);
			if (main != null)
			{
				// Zoom at ZoomMax gives 1 and at ZoomMin gives 0; equal limits divide by zero.
				var zoomProgress = 1.0f - ((this.Zoom - this.Limits.ZoomMax) / (this.Limits.ZoomMin - this.Limits.ZoomMax));
				var go = main.gameObject;
				var pos = go.transform.localPosition;
				pos.y = -zoomProgress * 1.0f;
				// The layer is lowered by up to one unit as the camera zooms in.
				go.transform.localPosition = pos;
			}
		}

		/// <summary>
		/// Изначально ищет слои для параллакса.
		/// </summary>
		private void InitParallaxLayers()
		{
			this.Layers = UnityEngine.Object.FindObjectsOfType<ParallaxLayer>().ToList();

			for (int i = 0; i < this.Layers.Count; ++i)
			{
				// Only layers with a camera get micro parallax objects; the shift loop reads
				// MicroParalaxObjects on every layer.
				if (this.Layers[i].Camera != null)
				{
					this.Layers[i].MicroParalaxObjects = new List<EnvObject>(this.Layers[i].GetComponentsInChildren<EnvObject>());
				}
			}
		}

		#endregion
	}
}
