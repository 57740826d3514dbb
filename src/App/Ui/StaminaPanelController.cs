/*
 * Fills the stamina panel. Init stores the HUD and adds one gem item, instantiated from gemRes;
 * its count shows the hard-currency part of the user's stamina cost, and the view places it first
 * in its panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Lib.Ui;
using Lib.Ui.Evt;
using Lib.Ui.Comp;

namespace App.Ui
{
  public class StaminaPanelController : Controller
  {
    [SerializeField] private GameObject potionRes;
    [SerializeField] private GameObject gemRes;

    private List<PotionItemController> potions;
    private MainHudController hud;
    private StaminaPanelView view;

    protected override void Awake()
    {
      base.Awake();
      potions = new List<PotionItemController>();
      view = GetComponent<StaminaPanelView> ();
    }

    public void Init(MainHudController hud)
    {
      this.hud = hud;
      CreateGemItem();
    }

    private void CreateGemItem()
    {
      GameObject instance = Instantiate(gemRes);
      UnitIconController gem = instance.GetComponent<UnitIconController>();
      gem.SetCount (Context.User.Data.Utils.GetStaminaCost(Context.User).Hard.ToString());
      
      var btn = instance.GetComponent<CButton>();
      
      view.AddItem (instance);
    }
    
    /// <summary>
    /// Has the signature of PotionItemController.OnDeleted and removes the given controller from
    /// potions.
    /// </summary>
    private void OnPotionDeleted (PotionItemController potion)
    {
      potions.Remove (potion);
    }
  }
}
