/*
 * Window view that wires the close button and parents league rows under its container.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Ui
{
    public class LeaguesWindowView : Window
    {
        [SerializeField] private CButton closeButton;
        [SerializeField] private Transform leagueItemsContainer;

        public void SetCloseButtonAction(Action action)
        {
            // Clearing first means only the latest close action runs.
            closeButton.onClick.RemoveAllListeners();
            closeButton.onClick.AddListener(() => { action(); });
        }

        public void AddLeagueItems(List<LeagueDetailItem> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // SetParent with no second argument keeps each row's world position.
                items[i].transform.SetParent(leagueItemsContainer);
            }
        }
    }
}
