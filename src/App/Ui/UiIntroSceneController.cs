/*
 * Intro scene controller that can hide its whole hierarchy.
 */
using Lib.Ui;
using UnityEngine;

namespace App.Ui
{
    public class UiIntroSceneController : UiSceneController
    {
        protected override void Awake()
        {
            base.Awake();
        }

        public void Hide()
        {
            // GetComponentsInChildren returns this object's own transform and only active objects,
            // so the root is deactivated along with its children.
            System.Array.ForEach(transform.GetComponentsInChildren<Transform>(), x => x.gameObject.SetActive(false));
        }
    }
}
