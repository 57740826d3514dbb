/*
 * Tab-style scene controller. Both Init overloads number every page and mark the first as current.
 * BookmarkClick switches pages by hiding the current one and showing the chosen one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.Ui
{
    public class UiSceneBookmarkController : Lib.Ui.UiSceneController
    {
        [SerializeField] protected List<BookmarkPageController> pages;
        protected BookmarkPageController actualPage;

        public override void Init(object param)
        {
            base.Init(param);
            Initialize();
        }

        public override void Init()
        {
            base.Init();
            Initialize();
        }

        public virtual void BookmarkClick(int index)
        {
            ShowPage(index);
        }

        private void Initialize()
        {
            // pages must hold at least one entry. Show is not called here, so each page keeps the
            // visibility set in the scene.
            actualPage = pages[0];
            for (int i = 0; i < pages.Count; i++)
            {
                pages[i].Init(i);
            }
        }

        private void ShowPage(int index)
        {
            // Clicking the current page does nothing; index must lie within pages.
            if (object.ReferenceEquals(actualPage, pages[index])) return;
            if (actualPage != null) actualPage.Show(false);
            pages[index].Show(true);
            actualPage = pages[index];
        }
    }
}
