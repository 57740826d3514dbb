using Core;
using App.Db;

namespace App.Vis
{
    /// <summary>
    /// Plain data holder with five path strings and a minimum and maximum visual size value.
    /// </summary>
    public class FactoryConfig
    {
        public string UnitPath;
        public string CharPath;
        public string EffPath;
        public string EnvPath;
        public string SkillPath;

        public float MinVisualSize;
        public float MaxVisualSize;
    }
}
