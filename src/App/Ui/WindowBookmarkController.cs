/*
 * Tab-style window controller over a serialized list of pages. Both Init overloads give each page
 * its index and make the first page current, and a bookmark click shows the chosen page after
 * hiding the current one.
 */
namespace App.Ui
{
    using System.Collections.Generic;
    using Lib.Ui;
    using UnityEngine;

    public class WindowBookmarkController : WindowController
    {
        #region FIELDS

        [SerializeField]
        protected List<BookmarkPageController> pages;

        protected BookmarkPageController actualPage;

        #endregion

        #region BUILT IN METHODS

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

        #endregion

        #region PUBLIC METHODS

        public virtual void BookmarkClick(int index)
        {
            ShowPage(index);
        }

        #endregion

        #region METHODS

        void Initialize()
        {
            // Needs at least one page. Page 0 becomes current, but no page's Show is called here.
            actualPage = pages[0];
            for (int i = 0; i < pages.Count; i++)
            {
                pages[i].Init(i);
            }
        }

        void ShowPage(int index)
        {
            // Clicking the bookmark of the page already shown does nothing; an index outside the
            // list throws.
            if (ReferenceEquals(actualPage, pages[index]))
            {
                return;
            }

            if (actualPage != null)
            {
                actualPage.Show(false);
            }
            pages[index].Show(true);
            actualPage = pages[index];
        }

        #endregion
    }
}
