namespace App.Vis
{
    using App.Battle;
    using App.Battle.Components;
    using System;
    using System.Collections;
    using System.Collections.Generic;
#if UNITY_5_4
    using UnityEngine.CrashLog;

#else
#endif
    using UnityEngine;
    using App.Ui;

    public class RCBattleCache : Core.MonoBehaviourGod, IBattlePool
    {
        [Serializable]
        public class PoolRec
        {
            public string Name;
            public int InitialCount;
            public int MaxCount;
        }
#pragma warning disable 649
        [SerializeField]
        private List<PoolRec> poolRecs;
#pragma warning restore 649
        
        private Context context;
        private FactoryConfig battleFactoryConfig;
        private BattleConfig battleConfig;
        public static RCBattleCache CreateInstance(Transform parent, bool tutorial)
        {
            string path = tutorial ? "Prefabs/Battle/BattlePoolTutorial" : "Prefabs/Battle/BattlePool";
            var prefab = UnityEngine.Resources.Load<GameObject>(path);
            var instance = Instantiate(prefab).GetComponent<RCBattleCache>();
            instance.transform.SetParent(parent);
            return instance;
        }

        public void Init(Context context, FactoryConfig battleFactoryConfig)
        {
            this.context = context;
            this.battleFactoryConfig = battleFactoryConfig;
            this.battleConfig = context.BattleSession.BattleConfig;
        }

        private IEnumerable<UnitStats> GetUnitStats()
        {
            var playerUnitStats = this.battleConfig.Player.Team;
            var enemyUnitStats = this.battleConfig.Enemy.Team;
            var unitStats = new List<UnitStats>();
            unitStats.AddRange(playerUnitStats);
            unitStats.AddRange(enemyUnitStats);
            return unitStats;
        }
        
        public IEnumerator FinishPooling()
        {
            yield break;
        }

        public IEnumerator PoolMinimalCount(Action<RCBattleResult> poolResult)
        {
            yield return StartCoroutine(Pool(poolResult));
        }

        private IEnumerator Pool(Action<RCBattleResult> poolResult, Action<string> progressAction = null)
        {
            var result = new RCBattleResult();
            Resources.UnloadUnusedAssets();
            this.context.ResourceManager.ObjectPool.PoolTransform = GameObject.Find("ObjectPool").transform;
            var poolGroundStep = poolRecs.Find(x => x.Name == "GroundStep");
            
            var unitStats = GetUnitStats();

            var before = Time.realtimeSinceStartup;
            yield return
                StartCoroutine(
                    PoolUnits(
                        unitStats, 
                        poolRecs, 
                        (min, max) =>
                        {
                            result.MinVisualSize = min;
                            result.MaxVisualSize = max;
                        },
                        progressAction));
            var after = Time.realtimeSinceStartup;
            Debug.Log("Loading units = " + (after-before));

            yield return StartCoroutine(PoolSkills(unitStats, progressAction));
            yield return StartCoroutine(PoolSummoner(battleConfig.Player.Stats.Id, progressAction));
            yield return StartCoroutine(PoolSummoner(battleConfig.Enemy.Stats.Id, progressAction));
            yield return 0;
            if (context.BattleEnv != null)
            {
                context.ResourceManager.ObjectPool.CreatePool(context.BattleEnv.GroundTouchPrefab, poolGroundStep.InitialCount, poolGroundStep.MaxCount);
            }

            if (progressAction != null)
            {
                progressAction(null);
            }
            
            yield return 0;
            GameObject prefab = null;
            yield return StartCoroutine(
                context.ResourceManager.LoadPrefab(
                    "Prefabs/Battle/Effects/SfxVisualList", 
                    obj => prefab = obj));

            var effects = prefab.GetComponent<SfxVisualList>().Effects;
            for (var i = 0; i < effects.Count; i++)
            {
                this.context.ResourceManager.PrefabCache.Cache("Prefabs/Battle/Effects/StatusFX/" + effects[i]);
            }

            poolResult(result);
        }

        private IEnumerator PoolSummoner(string id, Action<string> progressAction = null)
        {
            GameObject prefab = null;
                
            yield return
                StartCoroutine(
                    context.ResourceManager.LoadPrefab(
                        "Prefabs/Battle/Characters/Prototypes/" + id,
                        obj => prefab = obj));

            if (prefab == null)
            {
                Dbg.Log.Error("Prefab not found: Prefabs/Battle/Characters/Prototypes/" + id);
                    
                yield return
                    StartCoroutine(
                        context.ResourceManager.LoadPrefab(
                            "Prefabs/Battle/Units/Prototypes/Placeholder",
                            obj => prefab = obj));
            }
            context.ResourceManager.PrefabCache.Cache("Prefabs/Battle/Characters/Prototypes/" + id, prefab);
                
            var charPro = prefab.GetComponent<Prototype>();
                
            context.ResourceManager.ObjectPool.CreatePool(charPro.GetBattleVisual().gameObject, 1, 1);

            if (charPro.SummonEffect != null)
            {
                context.ResourceManager.ObjectPool.CreatePool(charPro.SummonEffect, 1, 1);
            }

            if (progressAction != null)
            {
                progressAction(charPro.name);
            }
        }

        private IEnumerator PoolSkills(IEnumerable<UnitStats> units, Action<string> progressAction = null)
        {
            foreach (var unit in units)
            {
                if (unit.EffectOnly)
                {
                    var perkId = unit.EffectStats.Type;
                    GameObject prefab = null;
                        
                    yield return
                        StartCoroutine(
                            context.ResourceManager.LoadPrefab(
                                "Prefabs/Battle/ConSkills/Prototypes/" + perkId,
                                obj => prefab = obj));

                    if (prefab == null)
                    {
                        Dbg.Log.Error("RCBattleCache.PoolSkills prefab not found: Prefabs/Battle/ConSkills/Prototypes/" + perkId);
                        continue;
                    }

                    var effectPro = prefab.GetComponent<Prototype>();
                    if (effectPro.GetBattleVisual(1) != null)
                    {
                        context.ResourceManager.ObjectPool.CreatePool(effectPro.GetBattleVisual(1), 1, 2);
                        if (progressAction != null)
                        {
                            progressAction(effectPro.name);
                        }
                    }
                    else
                    {
                        Dbg.Log.Error("RCBattleCache.PoolSkills no visual 1 found for prototype " + effectPro.name);
                    }
                }
            }
        }

        private IEnumerator PoolUnits(
            IEnumerable<UnitStats> units, 
            List<PoolRec> poolRecs, 
            Action<float, float> minMaxSize, 
            Action<string> progressAction = null)
        {
            var poolRecUnit = poolRecs.Find(x => x.Name == "Unit");
            var poolRecProj = poolRecs.Find(x => x.Name == "Projectile");
            var minSize = (float)int.MaxValue;
            var maxSize = (float)int.MinValue;
            foreach (var unit in units)
            {
                GameObject prefab = null;
                yield return
                    StartCoroutine(
                        context.ResourceManager.LoadPrefab(
                            "Prefabs/Battle/Units/Prototypes/" + unit.Id,
                            obj => prefab = obj));

                if (prefab == null)
                {
                    Dbg.Log.Error("RCBattleCache.PoolUnits() no prototype found, placeholder will be used instead! Prefabs/Battle/Units/Prototypes/" + unit.Id);
                    
                    yield return
                        StartCoroutine(
                            context.ResourceManager.LoadPrefab(
                                "Prefabs/Battle/Units/Prototypes/Placeholder",
                                obj => prefab = obj));
                }
                context.ResourceManager.PrefabCache.Cache(battleFactoryConfig.UnitPath + unit.Id, prefab);
                if (unit.BuilderRange > 0)
                {
                    GameObject builderPrefab = null;
                    yield return
                        StartCoroutine(
                            context.ResourceManager.LoadPrefab(
                                "Prefabs/Battle/Units/Prototypes/Builder",
                                obj => builderPrefab = obj));
                    var builderPrototype = builderPrefab.GetComponent<Prototype>();
                    context.ResourceManager.PrefabCache.Cache(battleFactoryConfig.UnitPath + "Builder", builderPrefab);

                    this.context.ResourceManager.ObjectPool.CreatePool(builderPrototype.GetBattleVisual().gameObject, 2, 4);
                }
                                
                if (unit.Perks.Find(x => x.ToLower().Contains("polymorph")) != null)
                {
                    GameObject chickenPrefab = null;
                    yield return
                        StartCoroutine(
                            context.ResourceManager.LoadPrefab(
                                "Prefabs/Battle/Effects/StatusFX/Polymorph",
                                obj => chickenPrefab = obj));
                    context.ResourceManager.PrefabCache.Cache("Prefabs/Battle/Effects/StatusFX/Polymorph", chickenPrefab);
                }
                var unitPrototype = prefab.GetComponent<Prototype>();
                var unitVisual = unitPrototype.GetBattleVisual(unit.Stars).gameObject;
                var bounds = unitVisual.GetComponent<Visual>().Box();
                var size = bounds.Area;
                if (size > maxSize)
                {
                    maxSize = size;
                }
                if (size < minSize)
                {
                    minSize = size;
                }
                context.ResourceManager.ObjectPool.CreatePool(unitVisual, poolRecUnit.InitialCount, poolRecUnit.MaxCount);

                if (unitPrototype.Projectile != null)
                {
                    var projVisualPrefab = unitPrototype.Projectile.GetComponent<Prototype>().GetBattleVisual(unit.Stars);
                    context.ResourceManager.ObjectPool.CreatePool(projVisualPrefab.gameObject, poolRecProj.InitialCount, poolRecProj.MaxCount);
                }

                if (progressAction != null)
                {
                    progressAction(unit.Name);
                }
            }
            
            minMaxSize(minSize, maxSize);
        }

        public void Release()
        {
            context.ResourceManager.ObjectPool.ReleaseAll(BaseCardContentLoader.LoadCardPrefab());
        }
    }
}
