/*
 * Each frame copies the energy value and maximum from the param's rechargeable value into the
 * EnergyBarView found on the same GameObject. Nothing is drawn until Init supplies a param.
 */
using System;
using Lib.Ui;
using App.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class EnergyBarController : Controller
    {
        public EnergyBarView View { get; set; }
        public EnergyBarController.Param Params { get; private set; }
        
        public Action<BattleButtonController> UseAction;

        protected override void Awake()
        {
            View = GetComponent<EnergyBarView>();
        }

        public override void Init(object param)
        {
            Params = param as EnergyBarController.Param;
        }

        public void Update()
        {
            if (Params != null)
            {
                // The cast drops the fraction, so 4.7 energy shows as 4.
                View.SetText((int)Params.Energy.Value, Params.Energy.MaxValue); 
            }
        }
        
        public class Param
        {
            public IRechargeableValue Energy;
        }
    }
}
