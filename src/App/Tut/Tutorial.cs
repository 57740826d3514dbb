/*
 * Drives tutorial parts from UI events. Init loads each part's finished state from saved data, or
 * derives it from the user's mission progress and saves it, then subscribes to UI events. Each
 * event becomes a Trigger, and at most one part is active at a time: it starts when its start
 * trigger and conditions match and ends on its end trigger. Parts grouped in joinedParts run as a
 * chain and are saved as finished together when the last one ends. TutorialFinished becomes true
 * once no part is unfinished, and from then on UI events are ignored.
 */
using System;
using System.Collections.Generic;
using App.Db;
using App.Usr;

namespace App.Tut
{
  public class Tutorial
  {
    private Dictionary<string, Part> parts;
    /// <summary>
    /// Chains of part ids. A chained part hands over to the next id when it ends, and the whole
    /// chain is saved only after its last part ends.
    /// </summary>
    private List<List<string>> joinedParts;

    /// <summary>
    /// The single part that is started or waiting to start. When it is null, triggers are matched
    /// against all parts.
    /// </summary>
    private Part actualActivePart;

    /// <summary>
    /// Input for Init. Its two collections are assigned directly as this tutorial's state, not
    /// copied.
    /// </summary>
    public class TutorialDef
    {
      public Dictionary<string, Part> Parts;
      public List<List<string>> JoinedParts;
    }

    public Tutorial()
    {
      parts = new Dictionary<string, Part>();
      joinedParts = new List<List<string>>();
      TutorialFinished = false;

      // The experiment picks the flow object. FlowV3 is stored through the FlowV2-typed property,
      // so it has to derive from FlowV2.
      this.FlowV2 = Root.Instance.Experimentation.Passes("FlowV3") ? new FlowV3() : new FlowV2();
    }

    public FlowV2 FlowV2 { get; private set; }
    
		public bool TutorialFinished { get; private set; }

    public void Init(TutorialDef def)
    {
      parts = def.Parts;
      joinedParts = def.JoinedParts;
      foreach (var item in parts)
      {
        // A saved key always wins. Only parts with no saved key get their state from mission
        // progress, and that result is saved so later runs read it back.
        if (!Root.Instance.DataSaver.HasKey(item.Key))
        {
          var finished = CheckTutStepState (item.Value);
          Root.Instance.DataSaver.Save(item.Key, finished);
          item.Value.Finished = finished;
        }
        else
        {
          item.Value.Finished = Root.Instance.DataSaver.GetBool(item.Key);
        }
      }

      actualActivePart = null;
      // Already true when every part loads as finished, in which case OnUiEvent ignores all events
      // from the start.
      TutorialFinished = !IsTutorialRunning();
      
      RegisterHandlers();
      CheckUnitIntrodactions();
    }

    public void Reset()
    {
      foreach (var item in parts)
      {
        item.Value.Finished = false;
        Root.Instance.DataSaver.Save(item.Key, false);
      }
      
      actualActivePart = null;
    }

    /// <summary>
    /// Removing the keys makes the next Init derive each part's state from mission progress again
    /// instead of reading saved values.
    /// </summary>
    public void DeleteSavedTutorial()
    {
      foreach (var item in parts)
      {
        Root.Instance.DataSaver.DeleteKey(item.Key);
      }

      actualActivePart = null;
    }

    public void FinishTutorial()
    {
      foreach (var item in parts)
      {
        item.Value.Finished = true;
        Root.Instance.DataSaver.Save(item.Key, true);
      }
      
      actualActivePart = null;
    }
    
    /// <summary>
    /// Unknown ids and parts that are already finished are ignored, so repeated calls save only
    /// once.
    /// </summary>
    public void FinishTutorialPart(string id)
    {
      Part part = null;
      parts.TryGetValue(id, out part);
      if (part != null && !part.Finished)
      {
        part.Finished = true;
        Root.Instance.DataSaver.Save(part.Id, true);
      }
    }

    public string GetActualTutorialStep()
    {
      return actualActivePart != null ? actualActivePart.Id : string.Empty;
    }
    
    /// <summary>
    /// Ids that are not in parts report true, so callers treat unknown steps as done.
    /// </summary>
    public bool IsTutorialPartFinished(string id)
    {
      Part part = null;
      parts.TryGetValue(id, out part);
      return part != null ? part.Finished : true;
    }

    /// <summary>
    /// Clearing Started lets the part be picked again, because the scan in OnTriggerFired skips
    /// parts that are started.
    /// </summary>
    public void ResetCurrentStep()
    {
      if (actualActivePart != null)
      {
        actualActivePart.Started = false;
        actualActivePart = null;
      }
    }

    private bool IsTutorialRunning()
    {
      foreach (var item in parts)
      {
        if (!item.Value.Finished)
        {
          return true;
        }
      }
      
      return false;
    }

    private void OnUiEvent(Lib.Ui.Evt.Event evt)
    {
      if (TutorialFinished)
      {
        return;
      }

      var trigger = new Trigger(0) 
        { Name = evt.Type.ToString(), Param = evt.Param, Param2 = evt.Param2 };
      OnTriggerFired(trigger);
    }

    /// <summary>
    /// Runs after the active part's end actions. Example with chain [A, B, C]: when B ends, the
    /// active part becomes C and nothing is saved; when C ends, A, B and C are all saved as
    /// finished and the active part is cleared. A part in no chain is saved alone.
    /// </summary>
    private void SaveTutorialProgress()
    {
      var actualJoin = joinedParts.Find((x) => { return x.Contains(actualActivePart.Id); });
      var ids = new List<string>();
      if (actualJoin == null)
      {
        ids.Add(actualActivePart.Id);
        actualActivePart = null;
      }
      else
      {
        if (actualJoin[actualJoin.Count - 1] == actualActivePart.Id)
        {
          ids.AddRange(actualJoin);
          actualActivePart = null;
        }
        else
        {
          var next = actualJoin.IndexOf(actualActivePart.Id);
          // Moves to the next id in the chain. The new part is not started here; it starts on the
          // next trigger pass through OnTriggerFired.
          actualActivePart = parts[actualJoin[++next]];
        }
      }

      ids.ForEach((id) => 
        { Root.Instance.DataSaver.Save(id, true); });
      
      // Recomputed from the parts' Finished flags, not from the values just saved.
      TutorialFinished = !IsTutorialRunning();
      
      ids.ForEach((id) => 
        { Lib.Anal.AnalyticsManager.Instance.TrackTutorialPartFinished
            (id, TutorialFinished); });
      
      if (TutorialFinished)
      {
        Facebook.Unity.FB.LogAppEvent("fb_mobile_tutorial_completion", null, null);
        AppsFlyer.trackRichEvent("af_tutorial_completion", new Dictionary<string, string>());
      }
    }

    private void OnTriggerFired(Trigger trigger)
    {
      if (parts.Count == 0) return;
      
      if (actualActivePart != null)
      {
        if (!actualActivePart.Started)
        {
          if (actualActivePart.CanStart(trigger) && actualActivePart.ConditionsFulfilled())
          {
            actualActivePart.PerformStartActions(actualActivePart.StartTrigger.Delay);
          }
        }
        else if (actualActivePart.CanEnd(trigger))
        {          
          actualActivePart.PerformEndActions();
          SaveTutorialProgress();
          // Dispatches the same trigger again so a chained next part, or any other part, can start
          // from the event that ended this one. The recursion continues only while parts keep
          // ending on this trigger.
          OnTriggerFired(trigger);
        }
      }
      else
      {
        // Scans in dictionary order. The first part that is neither finished nor started and whose
        // start trigger and conditions match becomes the active part.
        foreach (var item in parts)
        {
          var part = item.Value;
          if (part.Finished || part.Started)
            continue;
          
          if (part.CanStart(trigger) && part.ConditionsFulfilled())
          {
            part.PerformStartActions(part.StartTrigger.Delay);
            actualActivePart = part;
            break;
          }            
        }
      }
    }

    /// <summary>
    /// Infers a part's state when no saved value exists. Most ids map to a mission that marks them
    /// done, ChangeUnit counts as done with more than 6 cards (7 cards gives true), and any other
    /// id, such as RateApp, starts unfinished.
    /// </summary>
    private bool CheckTutStepState(Part part)
    {
      IUser user = Root.Instance.Session.User;
      if (part.Id.Equals("UnitSpawn_V2") 
        || part.Id.Equals("UnitSpawnPractice_V2")
        || part.Id.Equals("UnitSpawn2_V2")
        || part.Id.Equals("EnergyUse_V2")
        || part.Id.Equals("SpellUse_V2")
        || part.Id.Equals("ConsumableUse_V2")
        || part.Id.Equals("FirstMission_V2")
        || part.Id.Equals("TutOneMission")
        || part.Id.Equals("ShopFreeItems"))
      {
        return user.IsMissionFinished("ep01_main01");
      }
      else if (part.Id.Equals("Swipe")
        || part.Id.Equals("Zoom")
        || part.Id.Equals("FreeChest"))
      {
        return user.IsMissionFinished("ep01_main03");
      }
      else if (part.Id.Equals("UpgradeUnit")
        || part.Id.Equals("HeroRarityInfo"))
      {
        return user.IsMissionFinished("ep01_main05");
      }
      else if (part.Id.Equals("HealerHint"))
      {
        return user.IsMissionFinished("ep01_main06");
      }
      else if (part.Id.Equals("BoomziHint"))
      {
        return user.IsMissionFinished("ep01_main11");
      }
      else if (part.Id.Equals("BarrelHint"))
      {
        return user.IsMissionFinished("ep02_main06");
      }
      else if (part.Id.Equals("MortarHint"))
      {
        return user.IsMissionFinished("ep02_main11");
      }
      else if (part.Id.Equals("ArenaUnlocked")
        || part.Id.Equals("Episode2Intro"))
      {
        return user.IsMissionFinished("ep02_main01");
      }
      else if (part.Id.Equals("ChangeUnit"))
      {
        return user.Cards.Count > 6;
      }
      else
      {
        return false;        
      }      
    }

    /// <summary>
    /// Once ep01_main01 is finished and no UnitIntros key is saved yet, saves a
    /// Vis.IntrodactibleUnits list holding three unit names.
    /// </summary>
    private void CheckUnitIntrodactions()
    {
      if (!Root.Instance.DataSaver.HasKey(Ui.RCUiConfig.DataKey.UnitIntros)
        && Root.Instance.Session.User.IsMissionFinished("ep01_main01"))
      {
        new Vis.IntrodactibleUnits
        { 
          Units = 
          { 
            "Peasant1", 
            "Grandpa1", 
            "Angela1" 
          }
        }.Save();
      }
    }

    private void RegisterHandlers()
    {
      Root.Instance.UiManager.EventDispatcher.Register(OnUiEvent);
    }
  }
}
