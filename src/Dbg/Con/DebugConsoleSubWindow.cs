/*
 * Console page that records each message Unity reports through Application.logMessageReceived and
 * shows them as numbered lines in a scroll view, with a case-insensitive search. OnInit sizes the
 * page to the parent rectangle and subscribes the log callback, so messages logged before Init are
 * not recorded. Find highlights the first matching line at or after a start index in red,
 * remembers the line after it for Next, and scrolls to the match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lib;

namespace Dbg.Con
{
    public class DebugConsoleSubWindow : ConsoleSubWindow
    {
        private class LogRecord
        {
            /// <summary>
            /// Type and stack trace are stored, but only Text is drawn.
            /// </summary>
            public LogType Type;
            public string Text;
            public string StackTrace;

            public LogRecord (LogType type, string text, string stackTrace)
            {
                Type = type;
                Text = text;
                StackTrace = stackTrace;
            }
        }

        public Vector2 Position;
        private Vector2 scrollPosition;

        /// <summary>
        /// Where Next resumes searching: one past the last match.
        /// </summary>
        private int searchFromLine = 0;
        private string searchMask = "";
        private float lineHeight = 25f;
        /// <summary>
        /// -1 when no line is highlighted.
        /// </summary>
        private int selectedLine = -1;

        List<LogRecord> logs = new List<LogRecord> ();

        protected override void OnInit ()
        {
            Position = new Vector2(ParentRect.x, ParentRect.y);
            Size = new Vector2 (ParentRect.width, ParentRect.height);
            Application.logMessageReceived += Log;
        }
    
        public override void OnDraw (int id)
        {
            UpdateData ();

            GUIStyle verticalScrollBar = GUI.skin.verticalScrollbar;
            // Both scroll bar styles are the skin's shared styles, changed in place to a twentieth
            // of the screen width using integer division; 1920 gives 96.
            verticalScrollBar.fixedWidth = (float)(Screen.width / 20);

            GUIStyle horizontalScrollBar = GUI.skin.horizontalScrollbar;
            horizontalScrollBar.fixedHeight = (float)(Screen.width / 20);

            // The content is twice the screen width and lineHeight per record tall, so 40 records
            // give 1000 pixels.
            scrollPosition = GUI.BeginScrollView (new Rect (5, 20, Size.x, Size.y),
                                                  scrollPosition,
                                                  new Rect (0, 0, 2 * Screen.width, lineHeight * logs.Count),
                                                  horizontalScrollBar,
                                                  verticalScrollBar);
            Rect outRect = new Rect ();
            outRect.x = 0f;
            // Line i is drawn at y 10 + 25i. Find scrolls to 25i, so a match appears 10 pixels
            // below the top of the view.
            outRect.y = 10f;
            outRect.width = 2 * Screen.width;
            outRect.height = lineHeight;

            for (int i = 0; i < logs.Count; i++)
            {
                GUI.color = (i == selectedLine ? Color.red : Color.white);
                // Lines are numbered from 1, so record 0 shows as "1: ...".
                GUI.Label (outRect, (i + 1).ToString () + ": " + logs [i].Text);
                GUI.color = Color.white;

                outRect.y += outRect.height;
            }
            GUI.EndScrollView ();

            // The search text is limited to 25 characters.
            searchMask = GUI.TextField(new Rect(5, 5, 200, 20), searchMask, 25);
            if (GUI.Button(new Rect(205, 5, 50, 20), "Find"))
                Find(searchMask, 0);
            if (GUI.Button(new Rect(270, 5, 50, 20), "Next"))
                Find(searchMask, searchFromLine);
        }

        /// <summary>
        /// The highlight is cleared first, so a failed search selects nothing and leaves both the
        /// scroll position and searchFromLine unchanged. Empty text matches the first line
        /// searched.
        /// </summary>
        private void Find(string text, int fromIndex)
        {
            selectedLine = -1;
            for (int i = fromIndex; i < logs.Count; i++)
            {
                if (logs[i].Text.ToLower().Contains(text.ToLower()))
                {
                    selectedLine = i;
                    searchFromLine = i + 1;
                    break;
                }
            }

            if (selectedLine != -1)
            {
                scrollPosition = new Vector2(scrollPosition.x, selectedLine * lineHeight);
            }
        }

        protected override void UpdateData ()
        {
        }

        /// <summary>
        /// Appends every message in arrival order, whatever its type.
        /// </summary>
        public void Log (string logString, string stackTrace, LogType type)
        {
            logs.Add (new LogRecord(type, logString, stackTrace));
        }
    }
}
