/*
 * Describes an entity query as included and excluded component lists, and turns each side into a
 * bit mask by ORing the lists' Ids.
 */
using System.Collections.Generic;

namespace Lib.ECS
{
    /// <summary>
    /// Selects the entities that have every included component and none of the excluded ones.
    /// </summary>
    public class Filter
    {
        private readonly List<BaseComponentList> included;
        private readonly List<BaseComponentList> excluded;

        private Filter(List<BaseComponentList> included, List<BaseComponentList> excluded)
        {
            this.included = included;
            this.excluded = excluded;
        }

        /// <summary>
        /// The params array is copied into a new list, and nothing is excluded.
        /// </summary>
        public static Filter CreateFilter(params BaseComponentList[] included)
        {
            return new Filter(new List<BaseComponentList>(included), new List<BaseComponentList>());
        }

        /// <summary>
        /// The given lists are kept as they are, so later changes to them also change the masks.
        /// </summary>
        public static Filter CreateFilter(List<BaseComponentList> included, List<BaseComponentList> excluded)
        {
            return new Filter(included, excluded);
        }

        public long IncludeMask
        {
            get { return Mask(included); }
        }

        public long ExcludeMask
        {
            get { return Mask(excluded); }
        }

        private static long Mask(List<BaseComponentList> lists)
        {
            // The mask is rebuilt on every read, and an empty list gives 0; e.g. Ids 1 and 4 give
            // 1|4 = 5.
            long mask = 0;
            foreach (var list in lists)
                mask |= list.Id;
            return mask;
        }
    }
}
