/*
 * Shows how long ago an arena battle happened. After a battle time is set, a Unity invoke rebuilds
 * the log view's time text right away and then every 60 seconds, using the gap between now and
 * that time.
 */
using System;
using UnityEngine;

namespace App.Ui
{
    public class ArenaBattleLogController : MonoBehaviour
    {
        [SerializeField]
        private ArenaBattleLogView view;

        public ArenaBattleLogView View
        {
            get
            {
                return this.view;
            }
        }

        private DateTime BattleTime;

        public void SetElapsedBattleTimer(DateTime battleTime)
        {
            BattleTime = battleTime;
            InvokeRepeating("UpdateElapsedSpansCoroutine", 0, 60f);
        }

        void UpdateElapsedSpansCoroutine()
        {
            var passedTime = DateTime.Now - BattleTime;

            view.TimeTxt.text = string.Empty;

            // A unit shows only when its count is above zero. For example, 1 day 0 hours 5 minutes
            // gives the days part and then the minutes part. A gap under one minute leaves the
            // text empty.
            if(passedTime.Days > 0)
                view.TimeTxt.text += passedTime.Days.ToString() + " " + Root.Instance.Text.GetText("STR_DAY_D") + " ";

            if(passedTime.Hours > 0)
                view.TimeTxt.text += passedTime.Hours.ToString() + " " + Root.Instance.Text.GetText("STR_HOUR_H") + " ";

            if(passedTime.Minutes > 0)
                view.TimeTxt.text += passedTime.Minutes.ToString() + " " + Root.Instance.Text.GetText("STR_MINUTE_M");
        }
    }
}
