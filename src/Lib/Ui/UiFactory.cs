using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lib.Ui.Rsl;

namespace Lib.Ui
{
    /// <summary>
    /// Builds UI components from their prefabs (CompFactories of the UiConfig) and resolves what
    /// they hold (text ids, tooltips) against the UI context; also creates the UI managers.
    /// </summary>
    public class UiFactory : MonoBehaviour, IUIFactory
    {
        /// <summary>
        /// The prefab a component type is built from; a name passed to Create wins over PrefabName.
        /// </summary>
        public class CompFactory
        {
            public Type Type;
            public string PrefabPath;
            public string PrefabName;
        }

        public Dictionary<Type, IResolver> Resolvers { get; private set; }

        private UiContext Context { get; set; }
        private Dictionary<Type, CompFactory> CompFactories { get; set; }

        public static UiFactory CreateUiFactoryInstance()
        {
            return new GameObject("UiFactory").AddComponent<UiFactory>();
        }

        public static Lib.Ui.Fnt.FontManager CreateFontManagerInstance()
        {
            return new GameObject("FontManager").AddComponent<Lib.Ui.Fnt.FontManager>();
        }

        public static WindowManager CreateWindowManagerInstance()
        {
            return new GameObject("WindowManager").AddComponent<WindowManager>();
        }

        public static UiManager CreateUiManagerInstance()
        {
            GameObject go = new GameObject("UiManager");
            go.AddComponent<UnityEngine.EventSystems.EventSystem>();
            return go.AddComponent<UiManager>();
        }

        public void Init(UiContext context, UiConfig config)
        {
            Context = context;
            CompFactories = config.CompFactories;
            Resolvers = new Dictionary<Type, IResolver>()
            {
                { typeof(TextExt), new TextExtResolver() },
                { typeof(TooltipController), new TooltipResolver() },
            };
        }

        public T Create<T>(string uiComponent = "") where T : MonoBehaviour
        {
            GameObject go = Context.ResourceManager.Instantiate(PrefabPath<T>(uiComponent));
            return Setup<T>(go);
        }

        public IEnumerator CreateCoroutine<T>(Action<T> onFinished, string uiComponent = "") where T : MonoBehaviour
        {
            GameObject prefab = null;
            yield return StartCoroutine(Context.ResourceManager.LoadPrefab(PrefabPath<T>(uiComponent), x => prefab = x));
            onFinished(Setup<T>(Context.ResourceManager.Instantiate(prefab, false)));
        }

        /// <summary>
        /// Runs each resolver over the components of its type under go, inactive ones included.
        /// </summary>
        public void Resolve(GameObject go)
        {
            foreach (KeyValuePair<Type, IResolver> resolver in Resolvers)
            {
                foreach (UnityEngine.Component comp in go.GetComponentsInChildren(resolver.Key, true))
                    resolver.Value.Resolve(comp, Context);
            }
        }

        private string PrefabPath<T>(string uiComponent)
        {
            CompFactory factory = CompFactories[typeof(T)];
            return factory.PrefabPath + (string.IsNullOrEmpty(uiComponent) ? factory.PrefabName : uiComponent);
        }

        /// <summary>
        /// The object takes the prefab's name, so controllers can be found by it.
        /// </summary>
        private T Setup<T>(GameObject go) where T : MonoBehaviour
        {
            go.name = go.name.Replace("(Clone)", string.Empty);
            Resolve(go);
            return go.GetComponent<T>();
        }
    }
}
