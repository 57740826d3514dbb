/*
 * Binds one battle button model to its view and keeps the view in step with that model. Init
 * stores the param, routes the button's click to UseAction, starts an async portrait load when
 * both a prototype path and an image name are set, and then initialises the view. After that,
 * Update pushes availability, cost and charge state into the view every frame, so nothing else has
 * to notify the view of changes. Awake registers a UI event handler that the owner removes through
 * UnregisterEventDispatcher.
 */
using System;
using App.Battle;
using Lib.Ui;
using Lib.Ui.Evt;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class BattleButtonController : Controller
    {
        public BattleButtonController.Param Params { get; private set; }

        public GameSceneController GameSceneController { get; set; }

        public BattleButtonView View;

        public Action<BattleButtonController> UseAction;

        private bool locked;

        protected override void Awake()
        {
            Root.Instance.UiManager.EventDispatcher.Register(OnUiEvent);
        }

        public override void Init(object param)
        {
            // The `as` cast yields null for a param of any other type, and the next steps then
            // dereference Params and throw.
            Params = param as BattleButtonController.Param;
            // The lambda reads UseAction when the button is clicked, not now, so handlers added
            // after Init still fire. Each call to Init adds another listener.
            View.Button.onClick.AddListener(() => UseAction(this));
            
            if (!string.IsNullOrEmpty(Params.PrototypePath) && 
                !string.IsNullOrEmpty(Params.BattleButton.ImageName))
            {
                StartCoroutine(Root.Instance.AsyncFactory.Ui.GetCardPortrait(Params.BattleButton.ImageName, Params.BattleButton.Stars, (spr) =>
                {
                    View.SetUnitIcon(spr, Params.IconNativeSize);
                }, View.imgUnitIcon, true));
            }

            View.Init(Context);
        }

        public void Update()
        {
            if (Params != null)
            {
                // For example, a model that reports Available while the button is locked gives
                // SetAvailable(false).
                View.SetAvailable(Params.BattleButton.Available && !locked);
                View.SetCost(Params.BattleButton.Cost);
                View.SetChargeState(Params.BattleButton.ChargeState);
            }
        }

        /// <summary>
        /// A locked button shows as unavailable whatever its model says.
        /// </summary>
        public void LockButton(bool lockState)
        {
            locked = lockState;
        }

        public void UnregisterEventDispatcher()
        {
            // Pairs with the registration in Awake.
            Root.Instance.UiManager.EventDispatcher.Unregister(OnUiEvent);
        }

        private void OnUiEvent(Lib.Ui.Evt.Event evt)
        {
            // Unity's null check also catches a button that has already been destroyed.
            if(View.Button == null)
                return;
            
            if(evt.Type == Lib.Ui.Evt.Types.ChangeInteractable && evt.Param.Equals(View.Button.name))
            {
            }
        }

        public class Param
        {
            public IBattleUiButtonModel BattleButton;
            public string PrototypePath;
            public bool IconNativeSize;
        }
    }
}
