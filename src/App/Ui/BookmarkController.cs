/*
 * Coordinates a group of Bookmark tabs. In Awake it subscribes to every bookmark's OnClick, and
 * each click is handled according to SelectType. It updates each bookmark's visual through Set and
 * keeps activeBookmarks in step with those visuals. In OneOnly mode, clicking a different bookmark
 * selects it alone; in Multiple mode, a click toggles that bookmark. After a change it plays a
 * click sound and raises BookmarkChanged with the active list and the clicked bookmark.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Ui
{
    public class BookmarkController : MonoBehaviour
    {
        public enum BType
        {
            OneOnly,
            Multiple
        };

        public Action<List<Bookmark>, Bookmark> BookmarkChanged;
        [SerializeField]
        private List<Bookmark> bookmarks;
        private List<Bookmark> activeBookmarks = new List<Bookmark>();
        public BType SelectType = BType.OneOnly;

        #region Properties

        public List<Bookmark> Bookmarks { get { return bookmarks; } }
        public List<Bookmark> ActiveBookmarks { get { return activeBookmarks; } }
        #endregion

        void Awake()
        {
            bookmarks.ForEach(x => x.OnClick += OnBookmarkClick);
        }

        /// <summary>
        /// Selects the bookmark with this name and deselects all others; the active list is rebuilt
        /// to hold just that match.
        /// </summary>
        public void SetOneBookMarkActive(string name)
        {
            bookmarks.ForEach(x => x.Set(x.Name == name));

            Bookmark bs = bookmarks.Find(x => x.Name == name);
            activeBookmarks.Clear();
            activeBookmarks.Add(bs);
        }

        public void ToggleBoomark(string name)
        {
            Bookmark bs = bookmarks.Find(x => x.Name == name);
            bs.Set(!bs.Selected);

            if (bs.Selected && !activeBookmarks.Contains(bs))
            {
                activeBookmarks.Add(bs);
            }
            else if (!bs.Selected && activeBookmarks.Contains(bs))
            {
                activeBookmarks.Remove(bs);
            }
        }

        public void OnBookmarkClick(Bookmark bookmark)
        {
            if (SelectType == BType.OneOnly)
            {
                // Clicking the tab that is already active does nothing: no sound and no event.
                if (activeBookmarks[0].Name != bookmark.Name)
                {
                    Root.Instance.Sound.PlaySfx("ButtonClick");
                    SetOneBookMarkActive(bookmark.Name);

                    if (BookmarkChanged != null)
                    {
                        BookmarkChanged(activeBookmarks, bookmark);
                    }
                }
            }
            else if (SelectType == BType.Multiple)
            {
                Root.Instance.Sound.PlaySfx("ButtonClick");
                ToggleBoomark(bookmark.Name);

                if (BookmarkChanged != null)
                {
                    BookmarkChanged(activeBookmarks, bookmark);
                }
            }
        }
    }
}
