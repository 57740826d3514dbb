
/*
 * Describes one tutorial step as public fields: flow, trigger, order, group, three condition
 * strings and an enabled flag.
 */
namespace App.Db
{
    public class TutorialStep
    {
        public string Id;
        public string FlowID;
        public string Trigger;
        public int Order;
        public int Group;
        public string Condition1;
        public string Condition2;
        public string Condition3;
        public bool Enabled;
    }
}
