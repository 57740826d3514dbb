using System.Collections.Generic;

namespace Lib.Act
{
	/// <summary>
	/// Менеджер активностей игровых событий что-то меняющих на сцене
	/// </summary>
    public class ActivityManager
    {
		public List<Activity> Activities { get; private set; }
		
		/// <summary>
		/// Конструктор класса
		/// </summary>
        public ActivityManager()
        {
            Activities = new List<Activity>();
        }

        /// <summary>
        /// Обновить все игровые активности 
        /// </summary>
        public void Update()
        {
            // Count is reread on every pass, so follow-ups added during an Update get their first
            // Update in the same pass.
            for (int i = 0; i < Activities.Count; i++)
            {
                Activities[i].Update();

                if (Activities[i].Finished)
                {
                    // Stepping i back keeps the element that shifted into slot i from being
                    // skipped.
                    Activities.RemoveAt(i--);
                    continue;
                }
            }
        }


		/// <summary>
		/// Просто добавляем новую игровую активность
		/// </summary>
		/// <param name="activity"></param>
        public void Add(Activity activity)
        {
            // There is no duplicate check. An activity added twice is updated twice per pass.
            Activities.Add(activity);
        }
    }
}
