using UnityEngine;


using Lib.Res;

namespace Dbg.Con
{
    /// <summary>
    /// Конкретное подокно консоли, которое показывает текущее состояние пула объектов
    /// </summary>
    public class ObjectPoolSubWindow : ConsoleSubWindow
    {
        public Vector2 Position;

        /// <summary>
        /// Cells are indexed [column, row], and row 0 holds the headers.
        /// </summary>
        private class Table
        {
            private string[,] cells;

            public int Width { get; private set; }
            public int Height { get; private set; }
            public float CellWidth { get; set; }
            public float CellHeight { get; set; }

            public Table(int width, int height)
            {
                Width = width;
                Height = height;
                cells = new string[width, height];
            }

            /// <summary>
            /// x is the column and y is the row. Out-of-range indices throw
            /// IndexOutOfRangeException.
            /// </summary>
            public void Set(int x, int y, string value)
            {
                cells[x, y] = value;
            }

            public string Value(int x, int y)
            {
                return cells[x, y];
            }
        }

        private Table table;
        private Vector2 scrollPosition;

        protected override void OnInit()
        {
            // Перезаписать позицию, размер и перемещение
            Size = new Vector2(400, ParentRect.height);
            scrollPosition = Vector2.zero;
            Position = new Vector2(ParentRect.x, ParentRect.y);
        }

        /// <summary>
        /// Обязательная функция - Отдельное обновление рендера данного окна
        /// Обработка всех текущих состояний
        /// </summary>
        /// <param name="id">Windows</param>
        public override void OnDraw(int id)
        {
			// Отобновление состояния окна
            UpdateData();

            // table stays null until UpdateData has run while the window is visible. Until then
            // nothing is drawn.
            if (table != null)
            {
				// Вычислить общую высоту таблицы
				float height = table.Height * table.CellHeight;
                // The content height is rows times cell height. Five pools give 6 rows x 30 = 180
                // px, compared against the viewport height ParentRect.height.
                scrollPosition = GUI.BeginScrollView(
					// Создать обзор прокрутки
                    new Rect(0, 0, Size.x, ParentRect.height), 
                    scrollPosition, 
                    new Rect(Position.x, Position.y, Size.x, height));
					
				// Установить координаты начала строк ячеек
				float columnPos = 15f;
				// Both margins are 15 px from the parent's corner. x is reset at the start of
				// every row.
				float x = ParentRect.x + columnPos, y = ParentRect.y + columnPos;
				
				// Для каждого ряда ячеек
                for (int row = 0; row < table.Height; row++)
                {
					// Установить начало нового ряда
					x = ParentRect.x + columnPos;
					
                    for (int column = 0; column < table.Width; column++)
                    {
						// Создать элемент лэйбла, в котором хранится значение в следующей колонке строки
                        GUI.Label(
                            new Rect(x, y, table.CellWidth, table.CellHeight),
                            table.Value(column, row));
							
						// Перейти к следующей колонке
                        x += table.CellWidth;
                    }
					
					// Перейти к следующему ряду
                    y += table.CellHeight;
                }
				
				// Закончить выделение области в обзоре прокрутки
                GUI.EndScrollView();
            }
        }

        /// <summary>
        /// Rebuilds the whole table on every OnDraw call from the current stats.
        /// </summary>
        protected override void UpdateData()
        {
            if (!IsVisible)
            {
                return;
            }

            // Инициализация статистики объектного пула
            var stats = DataProvider.Data as ObjectPool.Stats;
            // DataProvider.Data must be an ObjectPool.Stats. Otherwise the as-cast yields null and
            // stats.PoolRecs throws NullReferenceException. There is one header row plus one row
            // per pool record.
            table = new Table(4, stats.PoolRecs.Count + 1);
            // Four columns of 100 px make 400 px, which matches the width set in OnInit.
            table.CellWidth = 100;
            table.CellHeight = 30;

			// Выделить столбцы
            table.Set(0, 0, "Prefab");
            table.Set(1, 0, "Free");
            table.Set(2, 0, "Total");
            table.Set(3, 0, "Max");

            // Выделить строки
            for (int i = 0; i < stats.PoolRecs.Count; i++)
            {
                var rec = stats.PoolRecs[i];
                table.Set(0, i + 1, rec.Name);
                table.Set(1, i + 1, rec.Free.ToString());
                table.Set(2, i + 1, rec.Total.ToString());
                table.Set(3, i + 1, rec.Max.ToString());
            }
        }
    }
}
