/*
 * Lets a scene reload itself with a chosen battle environment. OnGUI draws one button per EnvList
 * entry. Pressing a button destroys the "Root" and "SceneCanvas" objects, stores the environment
 * name as a child of a persistent "EnvToLoad" object, and reloads the scene recorded in Awake.
 * After the reload, GetEnvToLoad reads that child's name back, or returns null when no marker
 * object exists.
 */
using System.Collections.Generic;
using Lib.Vis;
using UnityEngine;
using UnityEngine.SceneManagement;
using Core;

namespace App.Vis
{
    public class BattleEnvSwitcher : MonoBehaviourGod
    {
        public List<string> EnvList;
        private string levelName;

        protected override void Awake()
        {
            // Captured once so ReloadEnv always reloads the scene this component started in.
            levelName = SceneManager.GetActiveScene().name;
        }

        public static BattleEnvSwitcher Create()
        {
            // Reuses any existing instance so repeated calls don't stack switchers.
            var inst = FindObjectOfType<BattleEnvSwitcher>();
            if ( inst == null )
            {
                var go = new GameObject("BattleEnvSwitcher");
                inst = go.AddComponent<BattleEnvSwitcher>();
            }
            return inst;
        }

        public void ReloadEnv(string env)
        {
            // Destroyed immediately rather than at frame end, so the stored marker and the scene
            // reload follow without these objects still present.
            DestroyImmediate(GameObject.Find("Root"));
            DestroyImmediate(GameObject.Find("SceneCanvas"));
            CreateEnvToLoadGo(env);
            SceneManager.LoadScene(levelName);
        }

        public string GetEnvToLoad()
        {
            var envToLoad = GameObject.Find("EnvToLoad");
            if (envToLoad == null)
            {
                return null;
            }
            // Relies on the marker having a first child, which CreateEnvToLoadGo adds every time
            // it runs.
            return envToLoad.transform.GetChild(0).name;
        }

        public void CreateEnvToLoadGo(string envToLoad)
        {
            var env = GameObject.Find("EnvToLoad");
            if (env == null)
            {
                env = new GameObject("EnvToLoad");
                // Kept across LoadScene; the marker is how the chosen environment survives the
                // reload.
                DontDestroyOnLoad(env);
            }

            env.transform.Clear();

            var battle = new GameObject(envToLoad);
            battle.transform.SetParent(env.transform);
        }

        void OnGUI()
        {
            float y = 10.0f;
            for (int i = 0; i < EnvList.Count; i++)
            {
                if (GUI.Button(new Rect(10, y, 100, 30), "Run " + EnvList[i]))
                {
                    ReloadEnv(EnvList[i]);
                }
                // Buttons are 30 pixels tall, so a 40 pixel step leaves a 10 pixel gap between
                // them.
                y += 40;
            }
        }
    }
}
