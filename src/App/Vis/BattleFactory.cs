/*
 * Builds the battle's visual objects from prefabs: units, projectiles, summoner characters, drop
 * items and the environment. Units get a Y inside the environment's path band from a lazily built
 * UnitPositionGenerator. That Y becomes a 0..1 offset, which sets both PositionY and a sorting
 * order quantized into 50-wide bands, higher for lower units. LoadEnv loads environment prefabs
 * and CreateEnv instantiates them, while CreateCharacter links each character's damage event to
 * the environment's summoner cut scene.
 */
namespace App.Vis
{
    using App.Battle.Components;
    using Lib.Vis;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class BattleFactory : IBattleFactory
    {

        /// <summary>
        /// The offset 0..1 is scaled by MAX_SORTING_ORDER and then snapped to bands of
        /// UNIT_SORTING_ORDER_INTERVAL.
        /// </summary>
        public static int MAX_SORTING_ORDER = 20000;
        public static int UNIT_SORTING_ORDER_INTERVAL = 50;
        public static int FIXED_SORTING_ORDER_LIMIT = -30000;

        public Action<IVisualUnit, UnitStats, int> UnitCreatedAction { get; set; }

        public FactoryConfig Cfg { get; set; }
        private Context Context { get; set; }

        public BattleFactory(FactoryConfig config, Context context)
        {
            this.Cfg = config;
            this.Context = context;
        }

        /// <summary>
        /// Loads the unit prefab by UnitPath plus stats.Id and instantiates the battle visual for
        /// the unit's star count.
        /// </summary>
        public IVisualUnit CreateUnit(UnitStats stats, int id)
        {
            IVisualUnit result = null;
            var p = Context.ResourceManager.LoadPrefab(this.Cfg.UnitPath + stats.Id);
            var prototype = p.GetComponent<Prototype>();

            var instance = this.Context.ResourceManager.Instantiate(prototype.GetBattleVisual(stats.Stars));
            instance.name = stats.Id;

            var visual = instance.GetComponent<Visual>();
            visual.Stars = stats.Stars;
            Lib.Vis.Utils.ApplyAllSortingOverriders(instance, Offset01ToSortingOrder);
            // The generated Y is turned into an offset and back by SetPositionOnPath, which uses
            // the same formula as BattleEnv.Offset01ToPosY, so PositionY ends up at the generated
            // Y and the sorting order matches it.
            var posY = GenerateUnitPosY(visual);
            var offset01 = Context.BattleEnv.PosYToOffset01(posY);

            this.SetPositionOnPath(visual, offset01);
            SetSortingOrder(visual.gameObject, offset01);

            visual.Prototype = prototype;
            visual.UseHealthBar = stats.HPBar;
            visual.Type = Visual.VisType.Unit;

            visual.Init(Context);

            result = visual;
            result.Id = id;

            // The listener gets the finished, initialized unit together with its stats and id.
            if (UnitCreatedAction != null)
            {
                UnitCreatedAction(result, stats, id);
            }
            return result;
        }

        /// <summary>
        /// Returns null when the attacker's prototype has no projectile prefab.
        /// </summary>
        public IVisualUnit CreateProjectile(IVisualUnit attacker, IVisualUnit receiver, int projectileId)
        {
            IVisualUnit result = null;

            var attVis = attacker as Visual;
            var recVis = receiver as Visual;

            var projectilePrefab = attVis.Prototype.Projectile;

            if (attVis.Prototype.Projectile != null)
            {
                var proto = projectilePrefab.GetComponent<Prototype>();

                var prefabInstance = proto.GetBattleVisual(attVis.Stars);
                var instance = this.Context.ResourceManager.Instantiate(prefabInstance.gameObject);
                instance.name = attVis.name + "_" + proto.name;
                var visual = instance.GetComponent<ProjectileVisual>();
                visual.Prototype = proto;
                visual.SetTeam(attVis.Side);
                result = visual;
                result.Id = projectileId;

                // projectile start and end position
                float weaponY = 0.0f;
                Vector3 weaponDir = Vector3.right;
                Transform startTransf = null;
                // With a list of attack point pairs, one is picked at random and the flight
                // direction runs from its start point to its end point; otherwise the single
                // attack point is used and the direction stays Vector3.right.
                List<Visual.PoiVec2> attackList = attVis.PoiVecList(Defs.Poi.Attack);
                if(attackList != null)
                {
                    var attackPoiSelected = attackList.Random();
                    startTransf = attackPoiSelected.poiFrom;
                    weaponY = attackPoiSelected.poiFrom.position.y;
                    weaponDir = attackPoiSelected.poiTo.position - attackPoiSelected.poiFrom.position;
                }
                else
                {
                    var att1 = attVis.Poi(Defs.Poi.Attack);
                    weaponY = att1.transform.position.y;
                    startTransf = att1;
                }
                visual.PositionY = weaponY;
                // The projectile flies from the attacker's X at weapon height to the receiver's X
                // at the receiver's Y.
                Vector3 startPos = new Vector2(attacker.Position, visual.PositionY);

                Vector3 endPos = new Vector2(receiver.Position, recVis.PositionY);
                visual.Init(startPos, endPos, startTransf.position.x, weaponDir, attacker as Visual, receiver as Visual);
                visual.Init(Context);
                Lib.Vis.Utils.SetSortingOrderOffsetAbove(recVis.gameObject, instance, null);
            }

            return result;
        }

        public IVisualUnit CreateCharacter(CharacterStats stats, int id)
        {
            IVisualUnit result = null;
            Prototype prototype = null;

            // When no character prefab exists, the placeholder from the unit path is used.
            var p = this.Context.ResourceManager.LoadPrefab(this.Cfg.CharPath + stats.Id);
            if(p == null)
            {
                p = Context.ResourceManager.LoadPrefab(this.Cfg.UnitPath + "Placeholder");
            }
            prototype = p.GetComponent<Prototype>();
            // Characters always use the one-star battle visual and stand at CharacterY; offset 0
            // gives sorting order 25.
            var instance = this.Context.ResourceManager.Instantiate(prototype.GetBattleVisual(1).gameObject);
            instance.name = stats.Id;

            var visual = instance.GetComponent<Visual>();
            visual.PositionY = this.Context.BattleEnv.CharacterY;

            SetSortingOrder(visual.gameObject, 0.0f);

            visual.Type = Visual.VisType.Character;
            visual.Prototype = prototype;
            visual.UseHealthBar = true;

            visual.Init(Context);
            result = visual;
            result.Id = id;
            // Links damage on this character to the environment's summoner cut scene.
            visual.OnVisualDamaged += this.Context.BattleEnv.OnSummonerDestroyed;

            return result;
        }

        private UnitPositionGenerator positionGenerator;

        /// <summary>
        /// Tries the fixed environment path first and falls back to Cfg.EnvPath; onFinished
        /// receives null if neither load produced a prefab.
        /// </summary>
        public IEnumerator LoadEnv(string name, Action<GameObject> onFinished)
        {
            LevelLoadingVisual loadingVisual = GameObject.FindObjectOfType<LevelLoadingVisual>();
            GameObject envPrefab = null;

            string path = "Prefabs/Battle/Env/" + name + "/" + name;
            yield return Root.Instance.StartCoroutine(Root.Instance.Res.LoadPrefab(path, (loadedAsset) =>
            {
                envPrefab = loadedAsset;
            }));


            if(envPrefab == null)
            {
                yield return Root.Instance.StartCoroutine(Context.ResourceManager.LoadPrefab(Cfg.EnvPath + name + "/" + name, obj => envPrefab = obj));
            }

            onFinished(envPrefab);
        }

        public BattleEnv CreateEnv(GameObject envPrefab)
        {
            var instance = Context.ResourceManager.Instantiate(envPrefab);
            var bEnv = instance.GetComponent<BattleEnv>();
            // The environment takes the prefab's name.
            bEnv.Name = envPrefab.name;

            return bEnv;
        }

        public DropItem CreateDropItem(Visual visual, string id)
        {
            var item = Context.ResourceManager.Instantiate("Prefabs/Battle/DropItem").GetComponent<DropItem>();

            var data = Root.Instance.Session.User.Data.Items[id];

            string iconName = data.IconName;
            // The icon arrives asynchronously, so the item is returned before its sprite may be
            // set.
            Root.Instance.AsyncFactory.Ui.GetItemIcon(iconName, (spr) => { item.SetSprite(spr); }, null);

            item.Fade(visual);

            return item;
        }

        private void SetPositionOnPath(Visual visual, float offset01)
        {
            // Offset 0 puts the unit at the top of the band and 1 at the bottom.
            var shift = Context.BattleEnv.YRandomShift * 0.5f - offset01 * Context.BattleEnv.YRandomShift;
            visual.PositionY = this.Context.BattleEnv.PathY + shift;

        }

        /// <summary>
        /// For example, offset 0.5 gives 20000*0.5 = 10000, snapped to 10000, plus 25 = 10025;
        /// offset 0.013 gives 260, snapped to 250, plus 25 = 275.
        /// </summary>
        public static int Offset01ToSortingOrder(float offset01)
        {
            return (BattleFactory.UNIT_SORTING_ORDER_INTERVAL / 2) + (int)(BattleFactory.MAX_SORTING_ORDER * offset01)
                 / BattleFactory.UNIT_SORTING_ORDER_INTERVAL * BattleFactory.UNIT_SORTING_ORDER_INTERVAL;
        }

        /// <summary>
        /// The order is stored on the Visual when present and applied to the object's renderers
        /// with a bottom filter at FIXED_SORTING_ORDER_LIMIT.
        /// </summary>
        public static void SetSortingOrder(GameObject go, float offset01)
        {
            int sortingOrder = BattleFactory.Offset01ToSortingOrder(offset01);
            var visual = go.GetComponent<Visual>();
            if(visual != null)
            {
                visual.SortingOrder = sortingOrder;
            }
            Lib.Vis.Utils.SetSortingOrderOffset(sortingOrder, go, new Lib.Vis.Utils.OrderFilter()
            {
                UseBottomFilter = true,
                BottomFilterValue = BattleFactory.FIXED_SORTING_ORDER_LIMIT
            });
        }

        /// <summary>
        /// The generator is built on first use with eight intervals across the band PathY ±
        /// YRandomShift/2 and the configured size range; later changes to PathY or YRandomShift do
        /// not reach it.
        /// </summary>
        private float GenerateUnitPosY(Visual visual)
        {
            if (positionGenerator == null)
            {
                UnitPositionGenerator.Settings s = new UnitPositionGenerator.Settings();
                s.IntervalCounts = 8;
                s.YTop = Context.BattleEnv.PathY + Context.BattleEnv.YRandomShift * 0.5f;
                s.YBottom = Context.BattleEnv.PathY - Context.BattleEnv.YRandomShift * 0.5f;
                Debug.Log("Min: " + this.Cfg.MinVisualSize);
                Debug.Log("Max: " + this.Cfg.MaxVisualSize);
                s.MinUnitSize = this.Cfg.MinVisualSize;
                s.MaxUnitSize = this.Cfg.MaxVisualSize;
                positionGenerator = new UnitPositionGenerator(this.Context.BattleVis.Manager, s);
            }

            return positionGenerator.Generate(visual);
        }
    }
}
