using System;
using System.Collections.Generic;

using UnityEngine;

namespace Lib.Act
{
	/// <summary>
	/// Игровая активность с действиями запуска, обновления, завершения и пропуска
	/// </summary>
    public class Activity
    {
		// Имя активность
        public string Name { get; private set; }
		
		// Финиш?
        public bool Finished { get; set; }
        
		// Ссылка на экземпляр менеджера действий
		public ActivityManager ActivityManager;
		
		// Делегаты запуска, пропуска, обновления и завершения активности
		public Action RunAction;
        /// <summary>
        /// The delegates are optional and each is null-checked before being called.
        /// </summary>
        public Action SkipAction;
        public Action UpdateAction;
		public Action CompleteAction;

        /// <summary>
        /// Started on the same manager when this activity finishes. Cleared by Skip.
        /// </summary>
        private List<Activity> onCompleteActivities; // Список активностей, которые будут запущены только по завершении
		private List<Activity> onSkipActivities; // Список активностей, которые будут запущены при пропуске
		
		/// <summary>
		/// Конструктор класса - активностей
		/// </summary>
		/// <param name="name"> Имя активности </param>
        public Activity(string name = "NoNameActivity")
        {
			// Распределение памяти для списков активностей
            Name = name;
            onCompleteActivities = new List<Activity>();
            onSkipActivities = new List<Activity>();
        }

		/// <summary>
		/// Запуск активности
		/// </summary>
		/// <param name="activityManager"></param>
		/// <returns> Экземпляр данной активности </returns>
        public Activity Run(ActivityManager activityManager)
        {
			// With a null manager the activity is not registered, so only the caller drives its
			// Update. Its follow-ups also start with no manager.
			Debug.Log("Activity.Run() " + Name);
			
			// Если менеджер активностей существует
			// Добавить себя в его список
            if (activityManager != null)
            {
                // Registered before RunAction fires, so RunAction already sees it in the manager.
                activityManager.Add(this);
                this.ActivityManager = activityManager;
            }
            
			// Если делегат запуска не пуст, то вызвать его
			if(RunAction != null) RunAction.Invoke();
			
			// Диспатчим событие запуска
            OnRun();
			
			// Вернуть экземпляр активности
            return this;
        }
		
		/// <summary>
		/// Обновление активности; по завершении запускает следующие активности
		/// </summary>
        public void Update()
        {
            // The order is UpdateAction, OnUpdate, then the Finished check. Setting Finished
            // inside UpdateAction completes the activity in this same call.
            if (UpdateAction != null) 
                UpdateAction();
				
            OnUpdate();

			// Если активность завершена
            if (Finished)
            {
                // Runs on every Update while Finished is true. The manager removes the activity
                // right after, but a direct repeat call fires CompleteAction again.
                Debug.Log("Activity.Finished() " + Name);
				
				// Если делегат завершения существует, то вызвать его
                if (CompleteAction != null) 
                    CompleteAction();
					
                Debug.Log("Activity.Finished() onComplete started " + Name);
				// Запустить активности, назначенные на завершение
                for (int i = 0; i < onCompleteActivities.Count; i++)
                    onCompleteActivities[i].Run(this.ActivityManager);

                // Cleared so a repeated Update does not start the follow-ups twice.
                onCompleteActivities.Clear();
                Debug.Log("Activity.Finished() onComplete finished " + Name);
            }
        }
		
		/// <summary>
		/// Пропустить событие
		/// </summary>
        public void Skip()
        {
			Debug.Log("Activity.Skip() " + Name);
			
            // Skip does not set Finished. The activity stays in the manager until something else
            // finishes it, and it then completes without callbacks.
            onCompleteActivities.Clear();   // Очистить список активностей, которые должны были запуститься по завершении
            CompleteAction = null;

			// Запустить активности, назначенные на пропуск
            for (int i = 0; i < onSkipActivities.Count; i++)
                onSkipActivities[i].Run(this.ActivityManager);

            // Skip follow-ups start in order, before SkipAction.
            onSkipActivities.Clear();
			
			// Если есть, то запусить делегат действия пропуска события
            if (SkipAction != null) SkipAction();
        }

        /// <summary>
        /// Returns the last argument so calls chain: a.SetNext(b).SetNext(c) runs c after b. An
        /// empty call throws IndexOutOfRangeException.
        /// </summary>
        public Activity SetNext(params Activity[] activities)
        {
			// Добавляем в список активности
            onCompleteActivities.AddRange(activities);
            
			// Вернуть последнюю из добавленных активностей
			return activities[activities.Length - 1];
        }

		/// <summary>
		/// Назначить активности, запускаемые при пропуске
		/// </summary>
		/// <param name="activities"></param>
		/// <returns></returns>
        public Activity SetSkip(params Activity[] activities)
        {
            onSkipActivities.AddRange(activities);
            // An empty call throws IndexOutOfRangeException.
            return activities[activities.Length - 1];
        }
		
		/// <summary>
		/// Вызывается при запуске активности
		/// </summary>
        protected void OnRun()
        {
        }
		
		/// <summary>
		/// Вызывается при обновлении активности
		/// </summary>
        protected void OnUpdate()
        {
        }
    }
}
