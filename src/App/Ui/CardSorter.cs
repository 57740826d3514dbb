/*
 * Orders a list of CardController in place with List.Sort and one of four comparers. LevelComparer
 * puts higher levels first and treats a card without Info as level -1. FractionComparer and
 * ClassComparer rank cards by their position in the prototype faction or class list. ClassComparer
 * and StarComparer first put owned cards ahead of unowned ones.
 */
using System.Collections.Generic;
using App.Vis;
using System;

namespace App.Ui
{
    public class CardSorter
    {
        public void Sort(List<CardController> cards, IComparer<CardController> sorter)
        {
            cards.Sort(sorter);
        }

        public class LevelComparer : IComparer<CardController>
        {
            public int Compare(CardController a, CardController b)
            {
                // Sorts in descending order: level 5 against level 3 returns -1, so the level-5
                // card comes first.
                int aLevel = a.Info != null ? a.Info.Level : -1;
                int bLevel = b.Info != null ? b.Info.Level : -1;

                if (aLevel > bLevel)
                    return -1;

                else if (aLevel == bLevel)
                    return 0;

                else return 1;
            }
        }

        public class FractionComparer : IComparer<CardController>
        {
            List<string> factionList;

            public FractionComparer()
            {
                // The list is copied once per comparer, so each comparison only does the IndexOf
                // lookups.
                factionList = new List<string>(PrototypeDefs.FactionList());
            }

            public int Compare(CardController a, CardController b)
            {
                // A faction missing from the list gets index -1 and sorts ahead of all listed
                // factions.
                int aIdx = factionList.IndexOf(a.Definition.Faction);
                int bIdx = factionList.IndexOf(b.Definition.Faction);

                if (aIdx < bIdx)
                    return -1;

                else if (aIdx == bIdx)
                    return 0;

                return 1;
            }
        }

        public class ClassComparer : IComparer<CardController>
        {
            List<string> classes;

            public ClassComparer()
            {
                classes = new List<string>(PrototypeDefs.ClassesList());
            }

            public int Compare(CardController a, CardController b)
            {
                // get idx class
                int aIdx = classes.IndexOf(a.Definition.UnitType);
                int bIdx = classes.IndexOf(b.Definition.UnitType);


                // validate idx
                if (aIdx == -1)
                    Dbg.Log.Error(a.Definition.UnitType + " not found for " + a.Id);

                // A missing class is only logged, and its -1 index still sorts that card ahead of
                // known classes within its ownership group.
                if (bIdx == -1)
                    Dbg.Log.Error(b.Definition.UnitType + " not found for " + b.Id);


                // lock on top
                if (a.Owned && !b.Owned)
                {
                    return -1;
                }
                else if (!a.Owned && b.Owned)
                {
                    return 1;
                }

                // sort classes
                if (aIdx < bIdx)
                    return -1;

                // Within the same class, ties are broken by Name, so two owned cards of one class
                // compare alphabetically.
                if (aIdx == bIdx)
                    return a.Name.CompareTo(b.Name);

                return 1;
            }
        }

        public class StarComparer : IComparer<CardController>
        {
            public int Compare(CardController a, CardController b)
            {
                // If null set to a very high number to place it on the bottom of the list
                int aStar = a.Info == null ? 999 : a.Info.Stars;
                int bStar = b.Info == null ? 999 : b.Info.Stars;

                // Lock on top
                if (a.Owned && !b.Owned)
                {
                    return -1;
                }
                else if (!a.Owned && b.Owned)
                {
                    return 1;
                }

                // With ownership equal, fewer stars sort first: 2 stars comes before 4, and cards
                // without Info (999) come last.
                if (aStar < bStar)
                    return -1;

                else if (aStar == bStar)
                    return 0;

                return 1;
            }
        }
    }
}
