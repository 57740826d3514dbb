/*
 * Shows or hides cards in place by testing each one against a filter object; cards that fail are
 * deactivated, not removed from the list.
 */
using System.Collections.Generic;
namespace App.Ui
{
   public class CardFilter
   {
      public abstract class BaseCardFilter
      {
         public abstract bool IsFullFilled(CardController cardCtrl);
      }

      public class ClassTypeFilter : BaseCardFilter
      {
         private List<string> classes;

         public ClassTypeFilter(List<string> classes)
         {
            this.classes = classes;
         }

         /// <summary>
         /// A null class list accepts every card. Otherwise the card's unit type must exactly equal
         /// one of the listed classes, and Definition must already be set through SetId.
         /// </summary>
         public override bool IsFullFilled(CardController cardCtrl)
         {
            if (classes == null)
            {
               return true;
            }

            return classes.FindIndex((string x) => x == cardCtrl.Definition.UnitType) != -1;
         }
      }

      public void Filter(List<CardController> cards, BaseCardFilter filter)
      {
         cards.ForEach(delegate (CardController x)
         {
            x.gameObject.SetActive(filter.IsFullFilled(x));
         });
      }
   }
}
