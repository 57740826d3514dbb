/*
 * Shows a detail panel for a unit card: it loads the unit's portrait asynchronously, fades it in,
 * and reskins the panel for a rarity. Init must run before SetRarity, because it collects the
 * bookmark images that SetRarity reskins. The two LoadPortraitAnimation overloads share one flow.
 * Each starts the factory coroutine and shows the loading wheel. The callback inserts the prefab,
 * names it, hides the wheel and starts FadeIdCharacter.
 */
using Lib.Ui.Comp;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lib.Vis;

namespace App.Ui
{
    public class DetailView : Lib.Ui.Component
    {
        public CButton BtnClose = null;

        public Image ClassImg = null;
        public Image CloseCircleImg = null;
        public Image BgImg = null;

        public GameObject LoadingWheelGo = null;

        public CButton UpgradeBtn = null;

        public Text UpgradeButtonTxt = null;
        public Text DescriptionTxt = null;
        public Text NameTxt = null;
        public Text Name2Txt = null;
        public UiSprite PortraitUi = null;

        /// <summary>
        /// Filled by Init, one Image per found object; stays null until Init runs.
        /// </summary>
        List<Image> bookMarksOffImgs;
        List<Image> bookMarksOnImgs;

        /// <summary>
        /// Holds only the most recently started load, so OnDestroy can stop that one.
        /// </summary>
        Coroutine loadPortraitCoroutine = null;

        public DetailView()
        {
        }

        public override void Init()
        {
            var bookmarksOffGoList = new List<GameObject>();
            var bookmarksOnGoList = new List<GameObject>();
            gameObject.FindAllDeep("OffImg", ref bookmarksOffGoList, null);
            gameObject.FindAllDeep("OnImg", ref bookmarksOnGoList, null);

            bookMarksOffImgs = bookmarksOffGoList.Select(x => x.GetComponent<Image>()).ToList();
            bookMarksOnImgs = bookmarksOnGoList.Select(x => x.GetComponent<Image>()).ToList();
        }

        public void LoadPortraitAnimation(App.Usr.Data.CardInfo unitInfo)
        {
            if (PortraitUi.SpriteObj == null || PortraitUi.SpriteObj.name != unitInfo.Definition.Id + "_" + unitInfo.Stars)
            {
                LoadingWheelGo.gameObject.SetActive(true);

                // 비동기로 변경
                loadPortraitCoroutine = StartCoroutine(Root.Instance.AsyncFactory.CreateUnit(unitInfo.Definition, unitInfo.Stars, (prefab) =>
                {
                    // If the view was closed before loading finished, the prefab is destroyed
                    // instead of shown.
                    if(gameObject.activeSelf)
                    {
                        // The layer follows the window manager's blurring setting.
                        string layer = Root.Instance.UiManager.WindowManager.UseBlurring ? "UI2" : "UI";

                        PortraitUi.InsertSprite(prefab, true, 5000, layer, new Vector2(0f, 0.5f));
                        // The name is set here so the check at the top of this method can detect
                        // the same portrait next time.
                        prefab.name = unitInfo.Definition.Id + "_" + unitInfo.Stars;
                        LoadingWheelGo.gameObject.SetActive(false);

                        StartCoroutine(FadeIdCharacter(prefab));
                    }
                    else
                    {
                        Destroy(prefab);
                    }
                }));
            }
        }

        /// <summary>
        /// Alpha steps 0, 0.13, …, 0.91 over eight frames, then the loop exits at 1.04 and alpha is
        /// pinned to exactly 1.
        /// </summary>
        IEnumerator FadeIdCharacter(GameObject go)
        {
            float alpha = 0.0f;
            while (alpha < 1.0f)
            {
                Utils.SetAlpha(go, alpha);
                yield return 0;
                alpha += 0.13f;
            }
            Utils.SetAlpha(go, 1f);
        }

        /// <summary>
        /// Same flow as the card overload, taking the definition and star count directly.
        /// </summary>
        public void LoadPortraitAnimation(App.Db.UnitDefinition unitDef, int stars)
        {
            if (PortraitUi.SpriteObj == null || PortraitUi.SpriteObj.name != unitDef.Id + "_" + stars)
            {
                LoadingWheelGo.gameObject.SetActive(true);
                // 비동기로 변경
                loadPortraitCoroutine = StartCoroutine(Root.Instance.AsyncFactory.CreateUnit(unitDef, stars, (prefab) =>
                {
                    if(gameObject.activeSelf)
                    {
                        string layer = Root.Instance.UiManager.WindowManager.UseBlurring ? "UI2" : "UI";
                        
                        PortraitUi.InsertSprite(prefab, true, 5000, layer, new Vector2(0f, 0.5f));
                        prefab.name = unitDef.Id + "_" + stars;
                        LoadingWheelGo.gameObject.SetActive(false);
                        
                        StartCoroutine(FadeIdCharacter(prefab));
                    }
                    else
                    {
                        Destroy(prefab);
                    }
                }));
            }
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Throws if Init has not run, since both bookmark lists are still null.
        /// </summary>
        public void SetRarity(CardView.RarityVisualDef rarityDef)
        {
            BgImg.sprite = rarityDef.DetailCardSpr;

            bookMarksOffImgs.ForEach(x => x.sprite = rarityDef.TabOffSpr);
            bookMarksOnImgs.ForEach(x => x.sprite = rarityDef.TabOnSpr);

            CloseCircleImg.color = rarityDef.CloseButtonColor;
        }

        /// <summary>
        /// Stops a pending portrait load so its callback doesn't run against a destroyed view.
        /// </summary>
        void OnDestroy()
        {
            if (loadPortraitCoroutine != null)
            {
                StopCoroutine(loadPortraitCoroutine);
            }
        }
    }
}
