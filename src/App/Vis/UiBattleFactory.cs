/*
 * Builds battle character views. It loads a character prefab by definition id from the configured
 * path, clones that prefab's battle visual through the context's resource manager, names the clone
 * after the id, and hands the clone's Visual component the prototype and the context.
 */
using App.Battle.Components;
using UnityEngine;
using Lib.Ui;
using Core;

namespace App.Vis {

    public class UiBattleFactory : IUiBattleFactory
    {
        /// <summary>
        /// Path prefixes; CharPath is joined to the definition id by plain concatenation, with no
        /// separator added.
        /// </summary>
        public class Config {
            public string UnitPath;
            public string UiUnitPath;
            public string CharPath;
        }
        Config Cfg { get; set; }
        UiContext Context { get; set; }
        public UiBattleFactory(Config config, UiContext context)
        {
            this.Cfg = config;
            this.Context = context;
        }

        public Config GetCfg ()
        {
            return Cfg;
        }

        public GameObject CreateCharacter(string definitionId)
        {
            Prototype prototype = Context.ResourceManager.LoadPrefab(Cfg.CharPath + definitionId).GetComponent<Prototype>();
            // The prefab must carry a Prototype component; what gets cloned is its battle visual
            // for argument 1, not the prefab itself.
            GameObject view = Context.ResourceManager.Instantiate(prototype.GetBattleVisual(1).gameObject, true);

            view.name = definitionId;

            Visual comp = view.GetComponent<Visual>();
            comp.Prototype = prototype;
            comp.Init(Context);

            return view;
        }
    }
}
