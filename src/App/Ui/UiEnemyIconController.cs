using UnityEngine;
using System.Collections.Generic;
using App.Usr.Data;

namespace App.Ui
{
    /// <summary>
    /// The enemy's summoner portrait on the post-battle score item: from the enemy's customization
    /// when known, else the defaults of its body.
    /// </summary>
    public class UiEnemyIconController : MonoBehaviour
    {
        [SerializeField] private CustomSummonerIcon icon;

        public void Init(CustomizationConfig customization)
        {
            icon.IsPlayerIcon = false;
            icon.Refresh(customization.BodyId, customization.SpriteOptions);
        }

        public void Init(string bodyId)
        {
            icon.IsPlayerIcon = false;
            icon.Refresh(bodyId, (Dictionary<string, string>)null);
        }
    }
}
