/*
 * Tutorial condition checking property rules against the selected mission stored in persistent
 * data.
 */
using System.Collections.Generic;
using App.Db;
using App.Usr.Data;

namespace App.Tut
{
    public class MissionCondition : Condition
    {
        public List<PropertyCondition> PropertyConds;

        public MissionCondition()
        {
            PropertyConds = new List<PropertyCondition>();
        }

        public override bool IsFulfilled()
        {
            // Missing data, or data that is not a Mission, makes the condition false.
            Mission mission = Root.Instance.PersistentData.GetData(App.Ui.RCUiConfig.DataKey.SelectedMission) as Mission;
            if (mission == null)
                return false;

            // Every rule must hold; an empty list passes, as TrueForAll gives true.
            return PropertyConds.TrueForAll(x => x.IsFulfilled(mission));
        }
    }
}
