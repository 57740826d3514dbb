namespace App.Vis
{
    using App.Battle;
    using App.Battle.Components;
    using App.Ui;
    using System;
    using System.Collections;
    using System.Collections.Generic;
#if UNITY_5_4
    using UnityEngine.CrashLog;
#else
#endif
    using UnityEngine;

    public class RCBattlePooler : Core.MonoBehaviourGod, IBattlePool
    {
        public static RCBattlePooler CreateInstance(Transform parent)
        {
            var prefab = Resources.Load<GameObject>("Prefabs/Battle/Pool/RCBattlePooler");
            var instance = Instantiate(prefab).GetComponent<RCBattlePooler>();
            instance.transform.SetParent(parent);
            return instance;
        }

        public Action<string> ProgressAction;

        private Context context;
        private FactoryConfig battleFactoryConfig;
        private BattleConfig battleConfig;
        private RCBattlePoolData poolData;

        private bool useMinimalCountPooling;

        private List<ObjectToPool> objectsToPool;
        
        private class ObjectToPool
        {
            public GameObject prefab;
            public int count;
            public int maxCount;

            public ObjectToPool(GameObject prefab, int count, int maxCount)
            {
                this.prefab = prefab;
                this.count = count;
                this.maxCount = maxCount;
            }
        }

        public void Init(Context context, FactoryConfig battleFactoryConfig)
        {
            this.context = context;
            this.battleFactoryConfig = battleFactoryConfig;
            this.battleConfig = context.BattleSession.BattleConfig;
            this.poolData = Root.Instance.Res.Load<RCBattlePoolData>("Prefabs/Battle/Pool/PoolData");
        }

        private void CallProgress(string message)
        {
            if (ProgressAction != null)
            {
                ProgressAction(message);
            }
        }

        private int GetPooledCount(RCBattlePoolData.Group group)
        {
            if (!useMinimalCountPooling)
            {
                return group.InitialCount;
            }
            
            return group.UseMinimalCount ? group.MinimalCount : group.InitialCount;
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
            objectsToPool = new List<ObjectToPool>();
            useMinimalCountPooling = false;
            yield return StartCoroutine(Pool(null, asyncInstantiate:true));
        }

        public IEnumerator PoolMinimalCount(Action<RCBattleResult> poolResult)
        {
            objectsToPool = new List<ObjectToPool>();
            useMinimalCountPooling = true;
            Resources.UnloadUnusedAssets();
            yield return StartCoroutine(Pool(poolResult, asyncInstantiate:false));
        }
 
        private IEnumerator Pool(Action<RCBattleResult> poolResult, bool asyncInstantiate)
        {
            objectsToPool = new List<ObjectToPool>();

            var result = new RCBattleResult();
            context.ResourceManager.ObjectPool.PoolTransform = GameObject.Find("ObjectPool").transform;

            yield return StartCoroutine(PoolSummoner(battleConfig.Player.Stats.Id));
            yield return StartCoroutine(PoolSummoner(battleConfig.Enemy.Stats.Id));
            yield return
                StartCoroutine(
                    PoolUnits(
                        GetUnitStats(),
                        poolData,
                        (min, max) =>
                        {
                            result.MinVisualSize = min;
                            result.MaxVisualSize = max;
                        }));
            yield return 0;

            var groundStepPool = poolData.GetGroup(RCBattlePoolData.GroupType.GroundStep);
            objectsToPool.Add(new ObjectToPool(this.context.BattleEnv.GroundTouchPrefab, this.GetPooledCount(groundStepPool), groundStepPool.MaxCount));
            yield return 0;

            CallProgress(null);
            
            GameObject prefab = null;
            yield return StartCoroutine(
                context.ResourceManager.LoadPrefab(
                    "Prefabs/Battle/Effects/SfxVisualList", 
                    obj => prefab = obj));

            foreach (var eff in prefab.GetComponent<SfxVisualList>().Effects)
            {
                context.ResourceManager.PrefabCache.Cache("Prefabs/Battle/Effects/StatusFX/" + eff);
            }

            for (var i = 0; i < objectsToPool.Count; i++)
            {
                if (asyncInstantiate)
                {
                    yield return StartCoroutine(CreatePoolAsync(objectsToPool[i].prefab, objectsToPool[i].count, objectsToPool[i].maxCount));
                }
                else
                {
                    yield return StartCoroutine(CreatePoolSync(objectsToPool[i].prefab, objectsToPool[i].count, objectsToPool[i].maxCount));
                }
            }

            if (poolResult != null)
            {
                poolResult(result);
            }
        }

        private IEnumerator PoolSummoner(string id)
        {
            var summonerPoolData = poolData.GetGroup(RCBattlePoolData.GroupType.Summoner);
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
                
            var charPro = prefab.GetComponent<Prototype>();
            objectsToPool.Add(new ObjectToPool(charPro.GetBattleVisual().gameObject, this.GetPooledCount(summonerPoolData), summonerPoolData.MaxCount));

            if (charPro.SummonEffect != null)
            {
                objectsToPool.Add(new ObjectToPool(charPro.SummonEffect, 1, 1));
            }

            CallProgress(charPro.name);
        }

        private IEnumerator PoolEffectStats(List<EffectStats> effects, string path, Action<string> progressAction = null)
        {
            for (var i = 0; i < effects.Count; i++)
            {
                GameObject prefab = null;
                var eff = effects[i];
                if (eff == null)
                {
                    continue;
                }

                yield return
                    StartCoroutine(
                        context.ResourceManager.LoadPrefab(
                            path + eff.Type,
                            obj => prefab = obj));

                var effectPro = prefab.GetComponent<Prototype>();
                if (effectPro.GetBattleVisual(1) != null)
                {
                    objectsToPool.Add(new ObjectToPool(effectPro.GetBattleVisual(1), 1, 2));
                }
                else
                {
                    Dbg.Log.Error("RCBattleCache.PoolEffectStats no visual 1 found for prototype " + effectPro.name);
                }
            }
        }

        private IEnumerator PoolUnits(
            IEnumerable<UnitStats> units, 
            RCBattlePoolData poolData, 
            Action<float, float> minMaxSize,
            Action<string> progressAction = null)
        {
            var poolRecUnit = poolData.GetGroup(RCBattlePoolData.GroupType.Unit);
            var poolRecProj = poolData.GetGroup(RCBattlePoolData.GroupType.Projectile);
            var poolRecBuilder = poolData.GetGroup(RCBattlePoolData.GroupType.Builder);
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

                    objectsToPool.Add(new ObjectToPool(builderPrototype.GetBattleVisual().gameObject, this.GetPooledCount(poolRecBuilder), poolRecBuilder.MaxCount));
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
                var size = unitVisual.GetComponent<Visual>().Box().Area;
                if (size > maxSize)
                {
                    maxSize = size;
                }
                if (size < minSize)
                {
                    minSize = size;
                }
                
                objectsToPool.Add(new ObjectToPool(unitVisual, this.GetPooledCount(poolRecUnit), poolRecUnit.MaxCount));

                if (unitPrototype.Projectile != null)
                {
                    var projVisualPrefab = unitPrototype.Projectile.GetComponent<Prototype>().GetBattleVisual(unit.Stars);
                    objectsToPool.Add(
                        new ObjectToPool(projVisualPrefab.gameObject, this.GetPooledCount(poolRecProj), poolRecProj.MaxCount));
                }

                if (progressAction != null)
                {
                    progressAction(unit.Name);
                }
            }

            if (minMaxSize != null)
            {
                minMaxSize(minSize, maxSize);
            }
        }
        
        private IEnumerator LoadPrefabSync(string prefabPath, Action<GameObject> onFinished)
        {
            yield return
                StartCoroutine(
                    context.ResourceManager.LoadPrefab(
                        prefabPath,
                        onFinished));
        }

        private IEnumerator LoadPrefabAsync(string prefabPath, Action<GameObject> onFinished)
        {
            yield return
                StartCoroutine(
                    context.ResourceManager.LoadAsync(
                        prefabPath,
                        onFinished));
        }

        private IEnumerator CreatePoolSync(GameObject prefab, int count, int maxCount)
        {
            context.ResourceManager.ObjectPool.CreatePool(prefab, count, maxCount);
            yield break;
        }
        
        private IEnumerator CreatePoolAsync(GameObject prefab, int count, int maxCount)
        {
            for (var i = this.context.ResourceManager.ObjectPool.GetMicroPool(prefab).InitialCount + 1; i <= count; i++)
            {
                if (prefab != null)
                {
                    context.ResourceManager.ObjectPool.CreatePool(prefab, i, maxCount);
                }
                yield return new WaitForSeconds(0.5f);
            }
        }

        public void Release()
        {
            context.ResourceManager.ObjectPool.ReleaseAll();
        }
    }
}
