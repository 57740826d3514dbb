/*
 * Drives one potion button. Init looks up the item by PotionID in the user's data, loads its icon
 * asynchronously over a rarity background, shows the amount and names the button Btn_ plus the id.
 * A click applies one vial through the user's actions while a loading overlay is shown.
 */
using UnityEngine;
using App.Net.Api;
using App.Db;

namespace App.Ui
{
  public class PotionItemController : UnitIconController
  {
    public System.Action<PotionItemController> OnDeleted;
    
    public string PotionID { get; private set; }
    public int Amount { get; private set; }

    public void Init(string id, int amount)
    {
      PotionID = id;
      Amount = amount;
      
      var item = Context.User.Data.Items[PotionID];
      var iconBG = UiHelper.GetItemBG(item.Rarity);
      Root.Instance.AsyncFactory.Ui.GetItemIcon (item.IconName, (spr) => { SetIcon (spr, false, iconBG); }, View.imgIcon);
      
      SetCount (Amount);
      
      GetComponent<Lib.Ui.Comp.CButton>().SetName("Btn_" + PotionID);
    }

    public void OnPotionClick()
    {
      Root.Instance.UiManager.ShowNetActionLoading(false);
      Context.User.Actions.ApplyVial(PotionID, OnApplyVialResponse);
    }

    /// <summary>
    /// Decrements the local count, not a server value. From an amount of 1 the count reaches 0, so
    /// OnDeleted fires and then the object is destroyed.
    /// </summary>
    private void OnApplyVialResponse (EmptyResponse resp)
    {
      Root.Instance.UiManager.HideNetActionLoading ();
      Amount--;
      if (Amount > 0)
      {
        SetCount(Amount);
      }
      else
      {
        if (OnDeleted != null)
        {
          OnDeleted(this);
        }
        Destroy (this.gameObject);
      }
    }
  }
}
