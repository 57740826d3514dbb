/*
 * Promo code layout, identical to the add-friend view it extends.
 */
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui {
    public class PromoCodeWindowView : AddFriendView {

    }
}
