/*
 * Base for skill conditions: Check tests a SkillContext, usually against the entity that
 * SelectEntity picks from it.
 */
using System;
using UnityEngine;

namespace App.Battle.Skills
{
    public abstract class BaseCondition
    {
        /// <summary>
        /// Can be replaced per instance; some subclasses treat -1 from it as no entity.
        /// </summary>
        public Func<SkillContext, int> SelectEntity = Tools.SelectTargetEntity;

        public abstract bool Check(SkillContext context);
    }
}
