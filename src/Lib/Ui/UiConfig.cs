using System;
using System.Collections.Generic;

namespace Lib.Ui
{
    /// <summary>
    /// What UiManager is set up with: the scene states, the main frame's handler and content
    /// factory, the shared UI resources and the prefab of each component type.
    /// </summary>
    public class UiConfig
    {
        public List<SceneState> StateMachinesBehavs;
        public IMainFrameHandler MainFrameHandler;
        public IMainFrameContentFactory MainFrameContentFactory;
        public ResourceLists Resources;
        public Dictionary<Type, UiFactory.CompFactory> CompFactories;
    }
}
