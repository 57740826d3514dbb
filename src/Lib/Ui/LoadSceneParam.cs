/*
 * A plain holder of scene-load options with no behavior of its own. MainFrameSection defaults to
 * an empty string and the nested objects default to null.
 */
using System;

namespace Lib.Ui
{
	public class LoadSceneParam
	{
        public string MainFrameSection = string.Empty;

        public class Transition
        {
            public string Mode;
            public Transition(string mode)
            {
                this.Mode = mode;
            }
        }

		public class WindowToOpen
		{
			public string Name;
			public bool AddBg;
			public object Param;
		}

		public bool ManualTransitionHide;

        public object Data;

        public System.Action OnFinished;

        public WindowToOpen OpenWindow;

        public Transition UsedTransition;
	}
}
