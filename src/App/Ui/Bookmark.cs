/*
 * A selectable tab whose Set switches between an on and an off visual and shows or hides its
 * attached content objects. Clicks are only reported through OnClick, so the listener decides what
 * selection means.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Ui
{
    public class Bookmark : MonoBehaviour
    {
        #region Properties

        public bool Selected { get { return selected; } }
        #endregion

        #region Members
        public Action<Bookmark> OnClick;
        public string Name;

        [SerializeField]
        private GameObject onTrans;

        [SerializeField]
        private GameObject offTrans;

        [SerializeField]
        private GameObject contentTrans;

        [SerializeField]
        private List<GameObject> contentTransList;
        private bool selected;

        #endregion

        /// <summary>
        /// Starts deselected, so every bookmark begins with its off visual and its content hidden.
        /// </summary>
        public void Awake()
        {
            Set(false);
        }

        public void OnClickEvent()
        {
            if (OnClick != null)
            {
                OnClick(this);
            }
        }

        /// <summary>
        /// Selected always mirrors the last value passed here.
        /// </summary>
        public void Set(bool on)
        {
            selected = on;
            onTrans.SetActive(on);
            offTrans.SetActive(!on);

            if (contentTrans != null)
            {
                contentTrans.SetActive(on);
            }
            contentTransList.ForEach(x => x.SetActive(on));
        }
    }
}
