/*
 * Keeps a short history of scene sessions, each holding the scene request and the windows opened
 * during it. OnSceneOpen starts a session, window open and close calls update the newest one, and
 * PreviousSceneSession lets a caller return one step back.
 */
using System.Collections.Generic;

namespace Lib.Ui
{
    public class UiState
    {
        public class Scene
        {
            public class Params
            {
                public object Data;
                public bool WithTransition;
            }

            public string Name;
            public Params Param;
        }
        public class Window
        {
            public class Params
            {
                public object Param;
                public bool AddBG;
                public bool ToFrontLayer;
            }

            public string Name;
            public Params Param;
        }

        public class SceneSession
        {
            public Scene Scene;
            public List<Window> Windows = new List<Window>();
        }

        /// <summary>
        /// Oldest first, with at most two entries, so only the current session and one previous
        /// session are kept. For example, opening A, B and C leaves [B, C].
        /// </summary>
        List<SceneSession> sceneSessionStack = new List<SceneSession>();

        public UiState()
        {
        }

        public void OnSceneOpen(string name, Scene.Params param)
        {
            // Generate scene session info
            SceneSession session = new SceneSession();
            session.Scene = new UiState.Scene() { Name = name, Param = param };
            sceneSessionStack.Add(session);

            // Remove sessions that need more sessions back than two
            if (sceneSessionStack.Count > 2)
            {
                sceneSessionStack.RemoveAt(0);
            }
        }
        /// <summary>
        /// Ignored until a scene session exists; the same window name can be recorded more than
        /// once.
        /// </summary>
        public void OnWindowOpen (string name, Window.Params param)
        {
            // Get current session, where the scene is located
            SceneSession session = CurrentSceneSession();
            if(session != null)
            {
                Window w = new Window() { Name = name, Param = param };
                session.Windows.Add (w);
            }
        }
        /// <summary>
        /// Removes only the first entry with this name; unknown names are ignored.
        /// </summary>
        public void OnWindowClose (string name)
        {
            SceneSession session = CurrentSceneSession ();
            if (session != null)
            {
                int windowIndex = session.Windows.FindIndex(x=>x.Name == name);
                if (windowIndex != -1)
                    session.Windows.RemoveAt (windowIndex);
            }
        }

        /// <summary>
        /// The second newest session, or null when there are fewer than two.
        /// </summary>
        public SceneSession PreviousSceneSession()
        {
            return (sceneSessionStack.Count < 2) ? null : sceneSessionStack[sceneSessionStack.Count - 2];
        }
        public SceneSession CurrentSceneSession()
        {
            return (sceneSessionStack.Count == 0) ? null : sceneSessionStack[sceneSessionStack.Count - 1];
        }
    }
}
