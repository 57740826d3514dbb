/*
 * Holds the clan details window's widgets, which ClanDetailsController fills and wires; its Init
 * does nothing.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ClanDetailsView : Window
    {
        public CButton BtnBack;

        public CButton BtnJoinClan, BtnSendMessage;

        public InputField InputChatMessage;

        public Text lblChatContent, lblClanName, lblClanMembers;

        public UiScrollView MembersScrollView;

        public void Init()
        {
        }
    }
}
