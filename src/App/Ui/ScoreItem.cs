/*
 * Fills one player's score row. Init writes the name and the trophy change and hides every crown,
 * and SetCrownsWithAnimation then reveals crowns one at a time. The crown icon of each slot in
 * slotsGos is taken to be that slot's first child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lib.Ui;
using TMPro;

namespace App.Ui
{
  public class ScoreItem : MonoBehaviour
  {
    [SerializeField] private TextMeshProUGUI playerName;
    [SerializeField] private TextMeshProUGUI trophiesLabel;
    [SerializeField] private GameObject trophiesPanel;
    [SerializeField] private TextMeshProUGUI label;
    [SerializeField] private List<GameObject> slotsGos;
    
    #region Public Methods

    public void Init(string playerName, int trophies)
    {
      SetPlayerName(playerName);
      SetTrophies(trophies);

      HideCrowns();
    }

    /// <summary>
    /// Shows the icons of the first crowns slots and waits delay seconds after each one it shows;
    /// later slots are hidden with no wait. Example: crowns 2 with 3 slots shows, waits, shows,
    /// waits, then hides the third. With zero or negative crowns, every slot is hidden in one
    /// frame.
    /// </summary>
    public IEnumerator SetCrownsWithAnimation(int crowns, float delay)
    {
      int i = 0;
      while(i < slotsGos.Count){
        bool crowVisible = i < crowns;
        slotsGos[i].transform.GetChild(0).gameObject.SetActive(crowVisible);

        if(crowVisible)
          yield return new WaitForSeconds(delay);
        i++;
      }    
    }

    public void HideTrophies()
    {
      trophiesPanel.SetActive(false);  
    }

    #endregion


    #region Private Methods

    private void SetPlayerName(string name)
    {
      playerName.text = name;
    }

    public void SetTitle(string title)
    {
      if(string.IsNullOrEmpty(title)){
        label.enabled = false;
      }else{
        label.enabled = true;
        label.text = title;
      }
    }

    /// <summary>
    /// Sets the number of trophies won in this battle, it can be positive or negative
    /// </summary>
    /// <param name="trophies">Trophies.</param>
    private void SetTrophies(int trophies)
    {
      // With zero trophies every child of the panel is hidden and the label text is left as it
      // was. Any non-zero value, for example -30, shows the children and writes "-30".
      for(int i = 0; i < trophiesPanel.transform.childCount; i++){
        trophiesPanel.transform.GetChild(i).gameObject.SetActive(trophies != 0);
      }

      if(trophies != 0){
        string text = trophies.ToString();
        trophiesLabel.text = text;
      }
    }

    private void HideCrowns()
    {
      for(int i = 0; i < slotsGos.Count; i++)
      {
        slotsGos[i].transform.GetChild(0).gameObject.SetActive(false);
      }
    }
    #endregion
  }
}
