/*
 * Keeps a list of actions tied to battle-time deadlines in milliseconds. The clock advances only
 * by the elapsed time passed to Update, so paused or scaled battle time delays the actions to
 * match. The list is sorted by descending start time, so Update walks from the end, runs every due
 * action and stops at the first one not yet due. Repeating actions are pushed forward by their
 * delay and one-shot ones are removed, with a sort after the pass. Actions scheduled while Update
 * is running only mark a sort as pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Vis
{
    public class BattleSessionScheduler
    {
        private class Timing
        {
            public float DelayInSeconds;
            public int StartTime;
            public bool Repeat;
        }

        public Action<int> ElapsedTimeChanged;
        private List<KeyValuePair<Action, Timing>> scheduledActions = new List<KeyValuePair<Action, Timing>>();
        private int battleSessionTime;
        private bool isUpdating;
        private bool sortPending;

        public BattleSessionScheduler()
        {
        }

        //schedules an action to be run
        public void Schedule(Action action, float delayInSeconds, bool repeat = false)
        {
            // Example: at session time 2000 ms, a 1.5 s delay gives a StartTime of 3500.
            scheduledActions.Add(new KeyValuePair<Action, Timing>(action, new Timing {DelayInSeconds = delayInSeconds, StartTime = battleSessionTime + (int) (delayInSeconds * 1000f), Repeat = repeat}));
            // Sorting during the Update loop would reorder the list under its index, so the sort
            // waits for the finally block there.
            if (isUpdating)
                sortPending = true;
            else
                SortActionsByStartTime();
        }

        public int BattleElapsedTime() //returns elapsedTime in miliseconds
        {
            return battleSessionTime;
        }

        //to be called each session update
        public void Update(int elapsedTimeMs)
        {
            battleSessionTime += elapsedTimeMs;

            // Listeners hear only about time that actually advanced, not about paused frames.
            if (elapsedTimeMs > 0 && ElapsedTimeChanged != null)
            {
                ElapsedTimeChanged(battleSessionTime);
            }

            bool sortList = false;
            isUpdating = true;
            try
            {
                //check actions to execute, remove or re-add them
                for (int i = scheduledActions.Count - 1; i >= 0; --i) //check the sorted list since the last ones are those who have bee active the longest. loops until we reach one that hasn't started yet
                {
                    // A repeating action runs at most once per Update even when several periods
                    // have passed, because this pass does not check its new StartTime again.
                    if (scheduledActions[i].Value.StartTime <= battleSessionTime)
                    {
                        if (scheduledActions[i].Key != null)
                            scheduledActions[i].Key(); //execute

                        if (scheduledActions[i].Value.Repeat)
                        {
                            scheduledActions[i].Value.StartTime += (int) (scheduledActions[i].Value.DelayInSeconds * 1000f);
                            sortList = true;
                        }
                        else
                        {
                            scheduledActions.Remove(scheduledActions[i]);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            finally
            {
                isUpdating = false;
                if (sortList || sortPending)
                {
                    sortPending = false;
                    SortActionsByStartTime();
                }
            }
        }

        private void SortActionsByStartTime()
        {
            scheduledActions.Sort((x, y) =>
            {
                // Descending order puts the earliest deadline at the end of the list, where the
                // loop in Update starts.
                if (x.Value.StartTime < y.Value.StartTime)
                    return 1;
                if (x.Value.StartTime == y.Value.StartTime)
                    return 0;

                return -1;
            });
        }
    }
}
