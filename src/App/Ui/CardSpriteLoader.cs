/*
 * Loads the unit portrait shown in PortraitUi and switches between portraits. Each portrait is
 * tagged by its GameObject name, "unitId_stars", and that name decides whether an existing object
 * can be reused or a new one must be created. LoadPortraitAnimation shows a loading wheel, waits,
 * creates the unit through the async factory and inserts it. SwitchUnitsAnimation cross-fades from
 * the current portrait to the one for a new star count.
 */
using System.Collections;
using System.Linq;
using App.Db;
using App.Usr.Data;
using Lib.Vis;
using UnityEngine;

namespace App.Ui
{
    public class CardSpriteLoader : MonoBehaviour
    {
        [SerializeField]
        public UiSprite PortraitUi;
        [SerializeField]
        private GameObject loadingWheel;
        [SerializeField]
        private VisualFadeEffect visualFadeEffect;

        private bool IsPortraitAlreadyLoaded(string unitId, int stars)
        {
            // The match is by name only: unitId "orc" with 2 stars matches an object named
            // "orc_2".
            return PortraitUi.SpriteObj != null && PortraitUi.SpriteObj.name.Equals(GetPortraitName(unitId, stars));
        }

        private void ShowLoadingWheel(bool show)
        { loadingWheel.SetActive(show); }

        public IEnumerator SwitchUnitsAnimation(UnitDefinition unitDef, int toStars)
        {

            var fromGo = PortraitUi.SpriteObj;
            // If the star count gives the same name, the current object is reused and the fade
            // runs from the object to itself.
            GameObject toGo = GetPortraitName(unitDef.Id, toStars).Equals(fromGo.name) ? fromGo : null;

            if (toGo == null)
            {
                // The new object is renamed so later name checks recognise it, and it stays
                // inactive until the fade callback shows it.
                yield return Root.Instance.AsyncFactory.CreateUnitFromDefinition(unitDef, toStars,
                delegate (GameObject go)
                {
                    toGo = go;
                    toGo.SetActive(false);
                    toGo.name = GetPortraitName(unitDef.Id, toStars);
                });
            }

            yield return StartCoroutine(visualFadeEffect.Run(fromGo.GetComponent<App.Vis.Visual>(), toGo.GetComponent<App.Vis.Visual>(), 0.4f, delegate
            {
                int sortOrder = GetComponent<Canvas>().sortingOrder;
                toGo.SetActive(true);
                // The second argument is true only when a new object replaces the old one. The
                // portrait goes 60 above this canvas, so an order of 100 gives 160.
                PortraitUi.InsertSprite(toGo, fromGo != toGo, sortOrder + 60, "UI");
            }));

        }

        public IEnumerator LoadPortraitAnimation(UnitDefinition unitDef, int stars, float delay, System.Action onLoaded, int order = 5000)
        {
            var unitId = unitDef.Id;
            if (!IsPortraitAlreadyLoaded(unitId, stars))
            {
                ShowLoadingWheel(true);
                // The delay and the loading wheel apply only when a new portrait must be created.
                yield return new WaitForSeconds(delay);
                var uiSpriteName = GetPortraitName(unitId, stars);
                yield return StartCoroutine(Root.Instance.AsyncFactory.CreateUnit(unitDef, stars,
                    delegate (GameObject go)
                    {
                        // A placeholder unit is tinted black.
                        if (go.name.ToLowerInvariant().Contains("placeholder"))
                        {
                            Utils.SetColor(go, Color.black);
                        }
                        OnPortraitLoaded(go, uiSpriteName, order);
                    }));
            }
            else
            {
                // A reused portrait is reactivated at order 0, not at the order parameter.
                OnCardPortraitRefreshed(PortraitUi.SpriteObj, 0);
            }

            // onLoaded runs on both paths, even when OnPortraitLoaded destroyed the created
            // object.
            if (onLoaded != null)
            { onLoaded(); }
        }

        public void Reset()
        {
            if (PortraitUi.SpriteObj != null)
            {
                PortraitUi.Clear();
            }
        }

        private static string GetPortraitName(string unitId, int stars) { return string.Format("{0}_{1}", unitId, stars); }

        private void OnCardPortraitRefreshed(GameObject go, int order)
        {
            go.SetActive(true);
            Layers.SetSortingLayer(go, "UI", order);
        }

        private void OnPortraitLoaded(GameObject go, string name, int order)
        {
            // Unity's overloaded comparison makes this != null false once the component is
            // destroyed. When the component is destroyed or inactive, the new object is destroyed
            // instead of inserted, and the loading wheel is left as it is.
            if (this != null && gameObject.activeSelf)
            {
                go.name = name;
                PortraitUi.InsertSprite(go, true, order, "UI");
                ShowLoadingWheel(false);
                // The fade is started on this component after the portrait is inserted.
                StartCoroutine(Lib.Vis.Utils.FadeId(go));
            }
            else
            {
                Destroy(go);
            }
        }
    }
}
