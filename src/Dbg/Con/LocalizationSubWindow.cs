using UnityEngine;

using Lib.Res;

namespace Dbg.Con
{
    /// <summary>
    /// Конкретное подокно консоли, которое показывает доступные файлы локализации и позволяет загрузить выбранный
    /// </summary>
    public class LocalizationSubWindow : ConsoleSubWindow
    {
        public Vector2 Position;

        private Vector2 scrollPosition;
        private ITextManager textManager;

        protected override void OnInit()
        {
            // Перезаписать позицию и размер
            Position = new Vector2(ParentRect.x, ParentRect.y);
            Size = new Vector2(ParentRect.width, ParentRect.height);
        }

        /// <summary>
        /// Must be called before the first OnDraw, because OnDraw uses textManager without a null
        /// check.
        /// </summary>
        public void Init(ITextManager textManager)
        {
            // Перезаписать ссылку на менеджер текста локализации
            this.textManager = textManager;
        }

        /// <summary>
        /// Обязательная функция - Отдельное обновление рендера данного окна
        /// Обработка всех текущих состояний
        /// </summary>
        /// <param name="id">Windows</param>
        public override void OnDraw(int id)
        {
			// Обновить состояния
            UpdateData();

            // Buttons scale with the screen: at 1920x1080 each one is 384x108.
            int buttonWidth = Screen.width / 5;
            int buttonHeight = Screen.height /10;

            // The content height is the screen height, however many files are listed.
            scrollPosition = GUI.BeginScrollView(
                new Rect(0, 0, Size.x, ParentRect.height), 
                scrollPosition, 
                new Rect(Position.x, Position.y, Size.x, Screen.height));

            float x = ParentRect.x + 30;
            float y = ParentRect.y + 10;

            // A click loads the file in the same OnDraw call that drew the button.
            for (int i = 0; i < textManager.LocalizationFiles.Count; i++)
            {
                // Если кнопка нажата
                if (GUI.Button(new Rect(x, y, buttonWidth, buttonHeight), textManager.LocalizationFiles[i]))
                {
					// Произвести загрузку файла локализации
                    textManager.Load(textManager.LocalizationFiles[i]);
                }

                // Rows are spaced one button height plus a twentieth of the screen apart: 108 + 54
                // = 162 px at 1080.
                y = y + buttonHeight + Screen.height / 20;
            }

            GUI.EndScrollView();
        }

        /// <summary>
        /// Обязательная функция - Обновить состояние окна
        /// </summary>
        protected override void UpdateData()
        {
        }
    }
}
