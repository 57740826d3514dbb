/*
 * Shows up to eight friends' profile photos as a diagonal stack of frames behind a center image,
 * and spreads them out to grid cells when clicked. InitFromFriendList keeps friends that have a
 * photo URL, clones the center image for each one up to the limit, parents each clone to a grid
 * cell, and starts loading the photos. A click calls FoldOut, which animates the frames to their
 * cells and schedules FoldIn after foldoutDuration; FoldIn moves them back to the stack. Both
 * animations read friendFrameList, so InitFromFriendList must run before any fold.
 */
using App.Usr.Data;
using Lib.Vis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace App.Map
{
    public class FriendPhoto : MonoBehaviour
    {
        /// <summary>
        /// Also bounds the index into orderToIndexMapping, which has exactly eight entries.
        /// </summary>
        const int MaxFriendsCount = 8;

        [SerializeField]
        Grid grid;
        [SerializeField]
        int frameMinSortingOrder;
        [SerializeField]
        float foldAnimTime;
        [SerializeField]
        float foldoutDuration;
        [SerializeField]
        float framesStackGap;
        [SerializeField]
        GameObject centerImage;

        /// <summary>
        /// The order must be taken into account when making this mapping (from CW array to CW table)
        /// </summary>
        List<int> orderToIndexMapping = new List<int> { 5, 1, 2, 3, 0, 7, 8, 6 };

        /// <summary>
        /// Index i here matches friendList[i] and orderToIndexMapping[i].
        /// </summary>
        List<GameObject> friendFrameList;
        List<UserInfo> friendList;
        Transform upPivotTransform;
        Transform downPivotTransform;
        /// <summary>
        /// Stays true from the start of fold-out until the fold-in animation ends, so clicks in
        /// between neither restart the animation nor schedule a second FoldIn.
        /// </summary>
        bool foldOut = false;

        private void Awake()
        {
            //change frame order
            Array.ForEach(centerImage.GetComponentsInChildren<SpriteRenderer>(),
                x => x.sortingOrder = frameMinSortingOrder);

            // The pivots are found by name among the parent's children and are used only by
            // SetPosition.
            upPivotTransform = transform.parent.Find("FriendPhotoUpPivot");
            downPivotTransform = transform.parent.Find("FriendPhotoDownPivot");
        }

        public void SetEnabled(bool enabled)
        {
            gameObject.SetActive(enabled);
        }

        public void SetPosition(bool up)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            transform.position = up ? upPivotTransform.position : downPivotTransform.position;
        }

        public void FoldOut()
        {
            if (!foldOut)
            {
                foldOut = true;
                StartCoroutine(FoldOutCoroutine());

                //schedule foldIn 
                Invoke("FoldIn", foldoutDuration);
            }
        }

        public void FoldIn()
        {
            if (foldOut)
            {
                // The flag is cleared only when the return animation ends, so a click during it is
                // ignored.
                StartCoroutine(FoldInCoroutine(() => foldOut = false));
            }
        }

        IEnumerator FoldOutCoroutine(Action onFinish = null)
        {
            float startTime = Time.time;
            while (true)
            {
                // Normalised elapsed time: with foldAnimTime 0.5, after 0.25 s coef is 0.5 and
                // each frame is halfway. Clamping to 1 puts the last step exactly on the target
                // and ends the loop.
                float coef = (Time.time - startTime) / foldAnimTime;
                if (coef > 1)
                {
                    coef = 1;
                }

                for (int i = 0; i < friendFrameList.Count; i++)
                {
                    // Frame i's stack position is (i+1) gaps diagonally from the center; with a
                    // gap of 0.1, frame 2 sits at center + (0.3, 0.3). This matches where
                    // InitFromFriendList places it.
                    Vector3 startPos = centerImage.transform.position
                        + new Vector3((i + 1) * framesStackGap, (i + 1) * framesStackGap);
                    Vector3 dir = grid.GetCell(orderToIndexMapping[i]).position - startPos;
                    Vector3 newPos = startPos + dir * coef;

                    friendFrameList[i].transform.position = newPos;
                }

                if (coef == 1)
                {
                    break;
                }

                // Waits one frame before the next step.
                yield return 0;
            }

            if (onFinish != null)
            {
                onFinish();
            }
        }

        IEnumerator FoldInCoroutine(Action onFinish = null)
        {
            float startTime = Time.time;
            while (true)
            {
                float coef = (Time.time - startTime) / foldAnimTime;
                if (coef > 1)
                {
                    coef = 1;
                }

                for (int i = 0; i < friendFrameList.Count; i++)
                {
                    // Mirrors FoldOutCoroutine, moving from the cell back to the stack offset.
                    Vector3 startPos = grid.GetCell(orderToIndexMapping[i]).position;
                    Vector3 endPos = centerImage.transform.position
                        + new Vector3((i + 1) * framesStackGap, (i + 1) * framesStackGap);
                    Vector3 dir = endPos - startPos;
                    Vector3 newPos = startPos + dir * coef;

                    friendFrameList[i].transform.position = newPos;
                }

                if (coef == 1)
                {
                    break;
                }

                yield return 0;
            }

            if (onFinish != null)
            {
                onFinish();
            }
        }

        private void InitFriendFrameList()
        {
            if (friendFrameList != null)
            {
                // Destroys the clones from a previous call so that a re-init does not leave old
                // frames behind.
                for (int i = friendFrameList.Count - 1; i >= 0; i--)
                {
                    Destroy(friendFrameList[i]);
                }
                friendFrameList.Clear();
            }
            else
            {
                friendFrameList = new List<GameObject>();
            }
        }

        public void InitFromFriendList(List<UserInfo> allFriends)
        {
            // Only friends with a photo URL are kept, so friendList indices line up with the
            // frames.
            friendList = allFriends.FindAll(
                x => !string.IsNullOrEmpty(x.Customization.ProfilePhotoUrl));

            int count = Math.Min(MaxFriendsCount, friendList.Count);
            if (count == 0)
            {
                SetEnabled(false);
                return;
            }

            InitFriendFrameList();

            Vector3 position = centerImage.transform.position;
            for (int i = 0; i < count; i++)
            {
                position += new Vector3(framesStackGap, framesStackGap, 0);
                GameObject photo = Instantiate(centerImage);
                photo.transform.SetParent(grid.GetCell(orderToIndexMapping[i]));
                photo.transform.position = position;
                photo.transform.localScale = centerImage.transform.localScale;

                // Orders count down from frameMinSortingOrder: frame 0 gets min-1 and its photo
                // min-2, frame 1 gets min-3 and min-4. Earlier frames draw above later ones, each
                // photo under its own frame.
                int sortingOrder = frameMinSortingOrder - i * 2 - 1;
                photo.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder; 
                photo.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = sortingOrder - 1;

                friendFrameList.Add(photo);
            }

            StartCoroutine(LoadProfilePhotos());
        }

        private void OnMouseDown()
        {
            FoldOut();
        }

        IEnumerator LoadProfilePhotos()
        {
            // Photos download one after another, and the loop is bounded by the frame count, not
            // by friendList.
            for (int i = 0; i < friendFrameList.Count; i++)
            {
                SpriteRenderer spriteRen = friendFrameList[i].transform.GetChild(0).GetComponent<SpriteRenderer>();
                string photoUrl = friendList[i].Customization.ProfilePhotoUrl;

                // Requests a 130x130 image; the result is checked again because the helper may
                // return an empty string.
                photoUrl = FriendPhotoHelper.SetSizeInUrl(photoUrl, 130, 130);
                if (!string.IsNullOrEmpty(photoUrl))
                {
                    WWW www = new WWW(photoUrl);
                    yield return www;
                    Texture2D texture = www.texture;
                    // The sprite covers the whole texture with a centered pivot.
                    spriteRen.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                }
            }
        }

        
    }
}
