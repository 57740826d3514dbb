/*
 * Turns the server's inbox JSON into typed inbox messages, keyed and ordered by inbox id.
 * ParseMessages reads each entry's id, type, payload, creation string and action count and hands
 * them to Create. Create builds the type-specific message, then fills the shared fields and any
 * reward. Times go through the Session's ServerTimeToLocalTime. Entries whose type has no case
 * here yield null and are dropped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using App.Db;
using App.Net;
using App.Usr.Data.Inbox;
using Newtonsoft.Json.Linq;

namespace App.Usr.Data.Inbox
{
  public class InboxMessageFactory
  {
    public InboxMessageFactory(Session session)
    {
      this.session = session;
    }
    
    private Session session;
    
    public SortedList<int, BaseInboxMessage> ParseMessages(JToken inboxMessages)
    {
      var result = new SortedList<int, BaseInboxMessage>();
      
      foreach (JToken msg in inboxMessages.Values())
      {
        var id = (int)msg["inboxId"];
        var message = Create(
          id, 
          (InboxMessageTypes)(int)msg["type"], 
          msg["payload"], 
          (string)msg["created"],
          (int)msg["actionsTaken"]);

        if(message != null)
          result.Add(id, message);
      }
            
      return result;
    }

    private BaseInboxMessage Create(int id,
      InboxMessageTypes type,
      JToken payload, string created, int actionsTaken)
    {
      BaseInboxMessage message = null;

      switch (type)
      {
        case InboxMessageTypes.LocalizedMessage:
        {
          var localizedMessage = new LocalizedMessage();
          localizedMessage.Text = (string) payload["text"];
          
          // Reads param1, param2 and so on until the first missing name, so a gap ends the scan.
          // Each value is stored right after its name: param1="x" and param2="y" give Params
          // ["param1","x","param2","y"].
          int paramIndex = 1;
          JToken param = payload["param" + paramIndex];
          while (param != null)
          {
            localizedMessage.Params.Add("param" + paramIndex);
            localizedMessage.Params.Add((string)param);
            
            ++paramIndex;
            param = payload["param" + paramIndex];
          }
          
          message = localizedMessage;
        } break;
            
        case InboxMessageTypes.PlainText:
        {
          message = new DefaultTextMessage()
          {
            Text = (string) payload["text"],
            ButtonLabel = (string) payload["buttonLabel"],
            Url = (string) payload["url"],
            Image = (string) payload["image"]
          }; 
        } break;
            
        case InboxMessageTypes.Attacked:
        {
          var attacked = new AttackedMessage();
          // A full enemy record is read when present; otherwise the opponent is rebuilt from the
          // flat attacker fields.
          if (payload["enemy"] != null)
          {
            attacked.Enemy = UserUpdater.ReadUserInfo(payload["enemy"]);
          }
          else
          {
            attacked.Enemy = new UserInfo();
            attacked.Enemy.Id = (string)payload["attackerUserId"];
            attacked.Enemy.Name = (string)payload["attackerUserNick"];
            // Team entries carry only Id and Level, so EquippedPerks stays null on these units.
            attacked.Enemy.Units = payload["team"].Select(x => new PublicUnit()
            {
                Id = (string) x["Id"],
                Level = (int) x["Level"]
            }).ToList();
            
            attacked.Enemy.LastKnownTrophies = new Dictionary<string, int>();
            // attackerTrophies must be a JSON object; each property name becomes a key holding its
            // integer value.
            foreach (var trophy in payload["attackerTrophies"].ToList())
            {
              attacked.Enemy.LastKnownTrophies.Add(((JProperty)trophy).Name, (int)trophy);
            }
          }
          attacked.Arena = (string) payload["arena"];
          attacked.TrophiesUpdate = (int)payload["trophiesUpdate"];
          attacked.Attacker = (bool)payload["attacker"];
          attacked.TimeOfBattle = session.ServerTimeToLocalTime(((DateTime)payload["timeOfBattle"]).ToLocalTime());
          attacked.DurationSec = (int)payload["duration"];
          // A missing pvpMissionId becomes 0.
          attacked.PvpMissionId = (long)(payload["pvpMissionId"] ?? 0L);

          message = attacked;
        } break;
      }

      if (message != null)
      {
        // A reward is attached to any message type whose payload has one.
        if (payload["reward"] != null)
        {
          message.Reward = CreateReward((JObject) payload["reward"]);
        }
        message.Id = id;
        message.MessageType = type;
        message.ActionsTaken = actionsTaken;
        // Without a creation string, Created keeps DateTime's default value.
        if (created != null)
        {
          // Strings without an offset are read as UTC, and parsing does not depend on the current
          // culture.
          message.Created = session.ServerTimeToLocalTime(DateTime.Parse(created, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal));
        }
      }
      return message;
    }

    /// <summary>
    /// Builds a Reward from the SC and HC amounts, each 0 when absent, plus an optional Units
    /// object whose property names map to counts.
    /// </summary>
    private Reward CreateReward(JObject reward)
    {
      var result = new Reward()
      {
        Soft = (int)(reward["SC"] ?? 0),
        Hard = (int)(reward["HC"] ?? 0),
      };

      var units = reward["Units"];
      if (units!= null)
      {
        foreach(var unit in units.ToList())
        {
          result.Units.Add(((JProperty)unit).Name, (int)unit);
        }
      }
      
      return result;
    }
  }
}
