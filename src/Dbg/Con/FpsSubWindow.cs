using UnityEngine;

namespace Dbg.Con
{
    /// <summary>
    /// Конкретное подокно консоли, которое показывает состояние FPS на экране в данный момент
    /// 
    /// FPS - сколько раз обновляется состояние игровой сцены в секунду
    /// </summary>
    public class FpsSubWindow : ConsoleSubWindow
    {
        /// <summary>
        /// Top-left corner of the label. OnInit sets it to the parent's corner.
        /// </summary>
        public Vector2 Position;
        FpsMeter fpsMeter;
        private class FpsMeter
        {
            float nextTime = 0.0f;
            float startTime = 0.0f;
            int fpsCounter = 0;

            /// <summary>
            /// Stays 0 until the first one-second window closes.
            /// </summary>
            public int Fps { get; private set; }

            public void Start()
            {
                // Unscaled time keeps the meter running when Time.timeScale is 0, for example
                // while the game is paused.
                nextTime = Time.unscaledTime + 1.0f;
                startTime = Time.unscaledTime;
                fpsCounter = 0;
            }

			/// <summary>
			/// Отдельное обновление состояние FPS
			/// </summary>
            public void Update()
            {
				// Если время в секунду не прошло
                if (Time.unscaledTime < nextTime)
                {
					// Увеличить значение счетчика
                    fpsCounter++;
                }
                else
                {
					// Расчитать текущее состояние FPS
					Fps = (int)((float)fpsCounter / (Time.unscaledTime - startTime));
					
					// Сбросить настройки
                    fpsCounter = 0;
                    // The frame that closes a window is not counted. For example, 59 frames over
                    // 1.01 s gives 58.4, which truncates to 58.
                    nextTime = Time.unscaledTime + 1.0f;
                    startTime = Time.unscaledTime;
                }
            }
        }

		/// <summary>
		/// Обязательная функция - Инициализация
		/// </summary>
        protected override void OnInit()
        {
            // Перезаписать размер и позицию подокна в окне отладочной консоли
            Size = new Vector2(80, 80);
            // The label starts at the parent's top-left corner.
            Position = new Vector2(ParentRect.x, ParentRect.y);
            
			// Создание экземпляра контролера FpsMeter
			fpsMeter = new FpsMeter();
			
			// Старт контролера FPS
			fpsMeter.Start();
        }

		/// <summary>
		/// Обязательная функция - Теоритеческое 'Обновление' Графического интерфейса
		/// </summary>
		/// <param name="id"> Идентификатор окна </param>
        public override void OnDraw(int id)
        {
			// Обновить состояние вычислителя FPS
			if (Event.current.type == EventType.Repaint)
				UpdateData();

			// Создать элемент - текст с состоянием FPS
            GUI.Label(new Rect(Position.x, Position.y, Size.x, Size.y), fpsMeter.Fps + " FPS");
        }

		/// <summary>
		/// Обязательная функция - Обновление состояние вычислителя FPS
		/// </summary>
        protected override void UpdateData()
        {
            // A hidden window does not advance the meter, so the first reading after it is shown
            // again also covers the hidden time.
            if (!IsVisible)
            {
                return;
            }
			
			// Обновление состояния вычислителя FPS
			fpsMeter.Update();
        }
    }
}
