/*
 * Static helpers for UI code. They map rarities to colours, indices and item backgrounds, and test
 * whether two rects overlap. Others load arena icons, find unit class icons and localized class
 * names, turn attack speed into a display value, download and cache profile photos, and pick a
 * tint and additive colour pair for gacha items. Only GetProfilePhoto runs over several frames, as
 * a coroutine the caller must start. The others run synchronously, and some read resources or text
 * through Root.Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lib.Res;
using App.Usr.Data;
using UnityEngine;

namespace App.Ui
{
    public static class UiHelper
    {
        public class AdditiveData 
        {
            public Color Tint;
            public Color AdditiveColor;
        }

        public static Color TierEvolveGreen = new Color(0.09803922f, 0.57254905f, 0.003921569f, 1);
        public static Color TierEvolveRed = new Color(0.5647059f, 0.09019608f, 0.10980392f, 1);

        //The color of each rarity  
        private static Color[] rarityColors = new[] 
        {
            new Color(0.84313726f, 0.84313726f, 0.84313726f, 1f),
            new Color(0.4745098f, 0.85882354f, 0.3019608f, 1f),
            new Color(0.3019608f, 0.39607844f, 0.85882354f, 1f),
            new Color(0.70980394f, 0.3019608f, 0.85882354f, 1f),
            new Color(1.0f, 0.8156863f, 0.18039216f, 1f)	
        };

        /// <summary>
        /// Given a rarity in the [1,5] interval it returns the corresponding color
        /// </summary>
        /// <param name="rarity">Rarity.</param>
        /// <summary>
        /// True when the two rects overlap on screen, compared by their world corners.
        /// </summary>
        public static bool IsRectVisibleInRect(RectTransform rect, RectTransform viewport)
        {
            // Unity fills corners in the order bottom-left, top-left, top-right, bottom-right, so
            // index 0 is the minimum and index 2 the maximum.
            Vector3[] r = new Vector3[4];
            Vector3[] v = new Vector3[4];
            rect.GetWorldCorners(r);
            viewport.GetWorldCorners(v);
            // The comparisons are strict, so rects that only touch at an edge count as not
            // visible.
            return r[2].x > v[0].x && r[0].x < v[2].x && r[2].y > v[0].y && r[0].y < v[2].y;
        }

        public static Color GetRarityColor(int rarity)
        {
            // Rarity 1 to 5 maps to index 0 to 4; any other value throws an
            // IndexOutOfRangeException.
            return rarityColors[rarity-1];
        }

        /// <summary>
        /// Given a rarity in string format it returns the corresponding color
        /// </summary>
        /// <param name="rarity">Rarity.</param>
        public static Color GetRarityColor(string rarity)
        {
            // Uses the index directly, so "Epic" gives the same colour as GetRarityColor(4).
            return rarityColors[RarityIndex(rarity)];
        }

        public static int RarityIndex(string rarity)
        {
            // Matching is exact and case-sensitive. Any unlisted string, "Common" included, gives
            // 0, and a null rarity throws on Equals.
            int rval = 0;
            if(rarity.Equals("Uncommon"))
                rval = 1;
            else if(rarity.Equals("Rare"))
                rval = 2;
            else if(rarity.Equals("Epic"))
                rval = 3;
            else if(rarity.Equals("Legendary"))
                rval = 4;
            return rval;
        }

        public static Sprite GetItemBG(string rarity)
        {
            // For example, "Rare" loads "Sprites/ItemsBG/item_bg2".
            Sprite bg = Root.Instance.Res.Load<Sprite>("Sprites/ItemsBG/item_bg"+RarityIndex(rarity));
            return bg;
        }
        
        public static Sprite GetUnitClassIcon(List<Sprite> typeIcons, string unitType)
        {
            Sprite icon = null;
            if (!string.IsNullOrEmpty(unitType))
            {
                string iconName = "icon_" + unitType;
                // For example, unitType "Tank" looks for a sprite named "icon_Tank". An empty type
                // or a missing sprite returns null.
                int iconIdx = typeIcons.FindIndex(x => x.name == iconName);
                if (iconIdx != -1)
                    icon = typeIcons[iconIdx];
            }
            return icon;
        }
            
        public static Sprite GetArenaCardIcon(string arenaId)
        {
            // The path is the arena id with "_square" appended under Sprites/Arenas.
            return Root.Instance.Res.Load<Sprite>("Sprites/Arenas/" + arenaId + "_square");
        }

        public static string GetUnitClassName(string unitType)
        {
            // For example, "tank" reads the text key "STR_TANK".
            return Root.Instance.Text.GetText("STR_"+unitType.ToUpperInvariant());
        }


        public static int GetUnitAttackSpeed(CardInfo unitInfo)
        {
            // Higher attack speed gives a lower value: 1.5 gives 141 - 15 = 126. The cast
            // truncates, so 1.55 also gives 126.
            int val = 141 - (int)(unitInfo.GetAttackSpeed * 10f);
            // Special cases where the unit attack speed is not important
            if( unitInfo.DefinitionId.Equals("Wall1") || unitInfo.DefinitionId.Equals("Mine1") || unitInfo.DefinitionId.Equals("Portal1") )
                val=0;
            return val;
        }

        /// <summary>
        /// The custom each category of a body falls back to when no option names one, by category.
        /// No body data of this version names any default, so every layer without an option stays
        /// hidden, for player and other icons alike.
        /// </summary>
        public static Dictionary<string, string> GetDefaultCustoms(string bodyId, bool notPlayer)
        {
            // Each call returns a new dictionary, so a caller may add entries without affecting
            // others.
            return new Dictionary<string, string>();
        }

        public static IEnumerator GetProfilePhoto(Action<Sprite> onFinished, CustomizationConfig customization)
        {
            // Downloads only when no sprite is cached and a URL is set, then caches the sprite on
            // the customization so later calls skip the download. With neither, onFinished gets
            // null.
            if(customization.ProfilePhoto == null && !string.IsNullOrEmpty(customization.ProfilePhotoUrl))
            {
                WWW www = new WWW(customization.ProfilePhotoUrl);
                yield return www;

                // The sprite covers the whole texture with its pivot at the bottom-left corner.
                customization.ProfilePhoto = Sprite.Create(www.texture, new Rect( 0.0f, 0.0f, www.texture.width, www.texture.height ), Vector2.zero  );
            }
            if(onFinished != null)
                onFinished(customization.ProfilePhoto);
        }

        static public AdditiveData GetGachaGlowAdditiveColor(String gachaItemId)
        {
            // An id not listed below returns both colours at their default of all zeros.
            var rval = new AdditiveData();

            if(gachaItemId.Equals("Clouded_Summoning_Orb"))
            {
                rval.Tint = new Color(96f/255f,89f/255f,95f/255f);
                rval.AdditiveColor = new Color(.499f,-1f,-.015f);
            }
            else if(gachaItemId.Equals("Infused_Summoning_Orb")
                || gachaItemId.Equals("Infused_Summoning_Orb5")
                || gachaItemId.Equals("Infused_Summoning_Orb10"))
            {
                rval.Tint = new Color(0f,0f,0f);
                rval.AdditiveColor = new Color(.377f, 0f, .624f);
            }
            else if(gachaItemId.Equals("Glowing_Summoning_Orb"))
            {
                rval.Tint = new Color(36f/255f,76f/255f,94f/255f);
                rval.AdditiveColor = new Color(.64f,.452f,.574f);
            }
            else if(gachaItemId.Equals("Ancient_Summoning_Orb_Two"))
            {
                rval.Tint = new Color(186f/255f,82f/255f,42f/255f);
                rval.AdditiveColor = new Color(.632f, .149f, -1f);
            }
            else if(gachaItemId.Equals("Ancient_Summoning_Orb_Three"))
            {
                rval.Tint = new Color(77f/255f,74f/255f,30f/255f);
                rval.AdditiveColor = new Color(0f,.55f,0f);
            }
            else if(gachaItemId.Equals("Ancient_Summoning_Orb_Four"))
            {
                rval.Tint = new Color(112f/255f,8f/255f,41f/255f);
                rval.AdditiveColor = new Color(.093f,-.026f,.015f);
            }
            else if(gachaItemId.Equals("Ancient_Summoning_Orb_Five"))
            {
                rval.Tint = new Color(92f/255f,91f/255f,124f/255f);
                rval.AdditiveColor = new Color(0f,0f,.811f);
            }

            return rval;
        }
    }
}
