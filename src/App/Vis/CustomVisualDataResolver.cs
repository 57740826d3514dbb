/*
 * Adjusts a set of summoner visual parts against each other. For each part whose type appears in
 * the user's summoner gear, it loads that type's custom group and applies the matching custom's
 * extra parameters. Of those, only ShowHair has an effect here, showing or hiding every hair part.
 * It then colors a naked tshirt with the current skin color and shows all hair when the hat part
 * has no visual id.
 */
using System.Collections.Generic;
using App.Db;
using App.Usr.Data;
using Lib.Ui.Comp;
using UnityEngine;

namespace App.Vis
{
    public class CustomVisualDataResolver : MonoBehaviour
    {
        [SerializeField] private SkinColor skinColor;
        
        public void ResolveVisuals(List<CustomVisualData> data)
        {         
            for(int x=0;x< data.Count;x++)
            {
                var summonerGear = Root.Instance.Session.User.Data.SummonerGear;
                if (summonerGear.Exists(z => z.Type.Equals(data[x].Type)))
                {
                    // Copied into locals declared inside the loop, since a lambda capturing the
                    // loop variable x would see its later value.
                    var visualType = data[x].Type;
                    var visual = data[x].VisualId;
                    // The load runs as a coroutine on Root, so its callback may run after
                    // ResolveNakedBody and ResolveHats, and a ShowHair value applied then
                    // overrides the hat rule.
                    Root.Instance.StartCoroutine(Root.Instance.AsyncFactory.LoadSummonerCustoms(visualType, go =>
                    {
                        if (go != null)
                        {
                            var customGroup = go.GetComponent<SummonerCustomGroup>();
                            // Customs are matched by Name against the part's visual id; no match
                            // applies nothing.
                            var customSummoner = customGroup.Customs.Find(c => c.Name.Equals(visual));
                            if (customSummoner != null)
                            {
                                for (int y = 0; y < customSummoner.ExtraParams.Count; y++)
                                {
                                    ResolveExtraParams(customSummoner.ExtraParams[y].Id, customSummoner.ExtraParams[y].Value, data);
                                }
                            }
                        }
                    }));
                }
            }

            ResolveNakedBody(data);
            ResolveHats(data);
        }

        private void ResolveExtraParams(string id, bool value, List<CustomVisualData> data)
        {
            if (id.Equals("ShowHair"))
            {
                var hair = data.Find(x => x.Type.Equals("hair"));
                var fHair = data.Find(x => x.Type.Equals("f_hair"));
                var fHairPonytail = data.Find(x => x.Type.Equals("f_hair_ponytail"));

                if (hair != null) hair.Show(value);
                if (fHair != null) fHair.Show(value);
                if (fHairPonytail != null) fHairPonytail.Show(value);
            }
        }

        private void ResolveNakedBody(List<CustomVisualData> data)
        {
            var t = data.Find(x => x.Type.Equals("tshirt"));
            // Only a tshirt whose visual id is "naked" takes the skin color.
            if (t != null && t.VisualId.Equals("naked"))
            {
                t.SetVisualColor(skinColor.CurrentColor.Color);   
            }
        }

        private void ResolveHats(List<CustomVisualData> data)
        {
            var h = data.Find(x => x.Type.Equals("hat"));
            // A null or empty hat id counts as no hat, so any hair parts present are shown.
            if (h != null && string.IsNullOrEmpty(h.VisualId))
            {
                var hair = data.Find(x => x.Type.Equals("hair"));
                var fHair = data.Find(x => x.Type.Equals("f_hair"));
                var fHairPonytail = data.Find(x => x.Type.Equals("f_hair_ponytail"));

                if (hair != null) hair.Show(true);
                if (fHair != null) fHair.Show(true);
                if (fHairPonytail != null) fHairPonytail.Show(true);
            }
        }
    }
}
