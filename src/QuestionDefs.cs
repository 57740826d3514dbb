/*
 * Question ids counting up from Q_REFILL_STAMINA at 0, covering refills, shop buys, upgrades,
 * friends and runes.
 */
using UnityEngine;

public static class QuestionDefs
{
	public enum QuestionID
	{
		Q_REFILL_STAMINA	= 0,
		Q_REFILL_PVP_STAMINA,
		Q_SELL_UNIT,
		Q_SOCIAL_FACEBOOK,
		Q_SHOP_BUY_GACHA,
		Q_SHOP_BUY_COINS,
		Q_SHOP_BUY_GEMS,
		Q_SHOP_BUY_TRADER,
		Q_USE_VIAL,
		Q_HERO_UPGRADE,
		Q_NOT_ENOUGH_RESOURCES,
		Q_REFRESH_FRIEND_HELP,
		Q_APPLY_RUNES,
		Q_REMOVE_FRIEND,
		Q_NOTIFICATION_PERMISSION,
	}
}
