/*
 * One chapter tile on the landing screen. Init shows the definition's name and starts loading its
 * image asynchronously. SetLocked tints the image with lockColor and shows the lock icon.
 * SetClickAction hands the tile itself to the handler. PortalItemDefinition holds the name and id
 * that the tile is built from.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Lib.Ui.Comp;
using TMPro;

namespace App.Ui
{
    public class PortalItem : MonoBehaviour
    {
        public PortalItemDefinition Definition {get; private set;}
        [SerializeField]
        private Image envImage;
        [SerializeField]
        private Image lockImage;
        [SerializeField]
        private Color lockColor;
        [SerializeField]
        private Text envName;
        [SerializeField]
        private CButton button;

        private bool isLocked;

        public bool Locked 
        { 
            get { return isLocked; } 
        }

        public void Init(PortalItemDefinition def)
        {
            this.Definition = def;
            envName.text = def.Name;
            LoadPortalImage(def.Id);
        }

        public void SetLocked(bool locked)
        {
            isLocked = locked;
            // Unlocked tiles use white, which leaves the sprite's own colors untouched.
            envImage.color = locked ? lockColor : Color.white;
            lockImage.enabled = locked;
        }

        public void SetClickAction(Action<PortalItem> action)
        {
            // Earlier listeners are removed, so repeated calls leave exactly one handler.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>{action(this);});
        }

        private void LoadPortalImage(string id)
        {
            Root.Instance.AsyncFactory.Ui.GetLandingPortalImage(
                    id,
                    spr => envImage.sprite = spr,
                    envImage);
        }
    }

    public class PortalItemDefinition
    {
        public string Name;
        public string Id;
        public bool Locked;
    }
}
