/*
 * Keeps the list of visual units in a battle. Adding one appends it, counts it in UnitCounter when
 * its type is Unit and calls its OnAdd. Every entry must be a Visual, since Add and Remove cast to
 * it.
 */
using System.Collections.Generic;
using App.Battle.Components;

namespace App.Vis
{
    public class BattleVisualManager
    {
        private int UnitCounter { get; set; }

        public BattleVisualManager()
        {
            this.VisualEntities = new List<IVisualUnit>();
        }

        public void Add(IVisualUnit visual)
        {
            this.VisualEntities.Add(visual);

            SetUnitsOrder(visual);

            (visual as Visual).OnAdd();
        }

        /// <summary>
        /// Destroys the visual whether or not it was in the list, and returns whether the list held
        /// it.
        /// </summary>
        public bool Remove(IVisualUnit visual)
        {
            var toRemove = this.VisualEntities.Remove(visual);
            (visual as Visual).Destroy();

            return toRemove;
        }

        private void SetUnitsOrder(IVisualUnit visual)
        {
            var visualTemp = visual as Visual;
            if (visualTemp.Type == Visual.VisType.Unit)
            {
                UnitCounter++;
            }
        }

        public List<IVisualUnit> VisualEntities { get; set; }
    }
}
