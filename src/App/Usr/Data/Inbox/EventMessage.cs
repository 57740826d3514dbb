/*
 * Inbox message data for an event: localized texts, prefab and image names, an end time with a
 * timer flag, a popup setting and button lists. Accept hands the message to the visitor's overload
 * for this type.
 */
using System.Collections.Generic;

namespace App.Usr.Data.Inbox
{
	public class EventMessage : BaseInboxMessage
	{
        public string Key;
        public string Name;
        public string LocalizedTitle;
        public string LocalizedSubtitle;
        public string LocalizedText;
        public string LocalizedMenuTitle;
        public string PrefabName;
        public string Image;
        public long LastsUntil;
        public bool ShowTimer;       
        
        public string ShowPopup;

      	public List<string> ButtonLabels;
      	public List<string> ButtonUrls;

        public override void Accept(IInboxMessageVisitor visitor)
        {
            visitor.Visit(this);
        }
	}
}
