/*
 * Runs a battle that BattleECSFactory has built. InitEntities must be called before the battle
 * advances: it creates both characters and their unit buttons, records them in Players, and
 * schedules the controllers that fit the battle mode. Update then advances the scheduler in fixed
 * 33 ms steps. Victory or loss events lead to OnGameOver, which removes the tag-2 processors and
 * puts units into idle animation. GetBattleModel returns null until InitEntities has run, and
 * SetAutoplay needs the autoplay AI that InitEntities creates.
 */
using System;
using App.Battle.Components;
using App.Battle.Processors;
using Lib.ECS;
using App.Db;
using App.Battle.Skills;
using System.Collections.Generic;
using App.Battle.AISM;

namespace App.Battle
{
	public class BattleLogic
	{
		/// <summary>
		/// Fixed logic step. The scheduler is always run with exactly this many milliseconds,
		/// whatever the real frame time is.
		/// </summary>
		public const int FRAME_LIMIT_MS = 33;
        private readonly ProcessorScheduler scheduler;
        private readonly TargetMemoryProcessor targets;
		private readonly HitCalculator hitCalculator;
		private readonly MovingProcessor moving;
		private readonly SkillContextCache skillContextCache;
		/// <summary>
		/// Total real time passed to Update. PlayTime trails it by less than one step once Update
		/// returns.
		/// </summary>
		private int realTime;
		private bool initialized = false;
		private AISM.WeightedAI autoPlayAI = null;
		private SyncPvpProcessor syncPvp = null;
        public BattleLogic(EntityManager manager, ComponentLookup lookup, HitCalculator hitCalculator, ProcessorScheduler scheduler, EffectProgressProcessor effects, IEntityFactory factory, float logicToVisualScale, TargetMemoryProcessor targets, MovingProcessor moving, BattleModes mode)
        {
            Manager = manager;
            Lookup = lookup;
			BattleMode = mode;
			Factory = factory;
			BattleMode = mode;
			this.scheduler = scheduler;
			this.targets = targets;
			this.hitCalculator = hitCalculator;
			this.moving = moving;
			// Used only by the SkillFactory in InitEntities.
			this.skillContextCache = new SkillContextCache (manager, lookup);
			// Gives lookup users such as BattleUiModel.UseEffect access to PlayerId and EnemyId.
			lookup.Logic = this;
			Events = new EventReporter (this, hitCalculator, effects, moving, logicToVisualScale);
			Recording = new MissionRecord (Lookup, Events, mode);
			// Victory and loss end the battle in the same way.
			Events.OnVictory += OnGameOver;
			Events.OnLoss += OnGameOver;
            LogicToVisualScale = logicToVisualScale;
			TutorialAccess = new TutorialAccess (this);
        }

		public TutorialAccess TutorialAccess {get; private set;}
        public EntityManager Manager { get; private set; }
        public ComponentLookup Lookup { get; private set; }
		public EventReporter Events {get; private set;}
        public int PlayerId { get; private set; }
        public int EnemyId { get; private set; }
        public IEntityFactory Factory { get; private set; }
        public Battle.BattleRandom Rng { get; private set; }
        /// <summary>
        /// Keyed by character entity id and filled in InitEntities, once for the player and once
        /// for the enemy.
        /// </summary>
        public Dictionary<int, PlayerInfo> Players = new Dictionary<int, PlayerInfo>();
        private Dictionary<int, IBattleUiModel> cachedBattleModels = new Dictionary<int, IBattleUiModel>();

        public MissionRecord Recording { get; private set; }

		public int PlayTime {get; private set;}

        public float LogicToVisualScale { get; private set; }

		public BattleModes BattleMode {get; private set;}

		/// <summary>
		/// True when the local player fights from the Enemy side; nothing in this version sets it
		/// yet, so it stays false.
		/// </summary>
		public bool FlippedSides {get; private set;}

        /// <summary>
        /// The characters sit symmetrically around 0. With Level.Distance 100, the player is at
        /// -50, the enemy at 50, and UnitBoundary is 50.
        /// </summary>
        public void InitEntities(BattleConfig config, IData data, Battle.BattleRandom rng)
        {
            Rng = rng;
            moving.UnitBoundary = config.Level.Distance / 2;
            SkillFactory skillFactory = new SkillFactory(null, Lookup, skillContextCache, hitCalculator, targets, Factory, Rng);
            PlayerId = Factory.CreateCharacter(config.Player.Stats, -config.Level.Distance / 2, CombatSide.Player);

            PlayerInfo playerInfo = new PlayerInfo();
            foreach (UnitStats unit in config.Player.Team)
            {
                // Skills are stored into the team's UnitStats before its button entity is created
                // from those stats.
                unit.Skills = skillFactory.CreateSkillsForUnit(unit.Perks);
                playerInfo.UnitIds.Add(Factory.CreateUnitButton(unit, PlayerId));
            }
            Players.Add(PlayerId, playerInfo);

            EnemyId = Factory.CreateCharacter(config.Enemy.Stats, config.Level.Distance / 2, CombatSide.Enemy);

            PlayerInfo enemyInfo = new PlayerInfo();
            foreach (UnitStats unit in config.Enemy.Team)
            {
                unit.Skills = skillFactory.CreateSkillsForUnit(unit.Perks);
                enemyInfo.UnitIds.Add(Factory.CreateUnitButton(unit, EnemyId));
            }
            Players.Add(EnemyId, enemyInfo);
			Recording.BattleId = config.BattleId;
			initialized = true;
			// Only Pve schedules the meteor storm. Hotseat drives each side through a
			// WthOMatProcessor indexed 0 and 1.
			switch (BattleMode) {
			case BattleModes.Pve:
				if(Root.instance.Experimentation.Passes("pve_with_pvp_ai"))
					scheduler.AddProcessor (new App.Battle.AISM.WeightedAI (this, Lookup, config, targets, rng, EnemyId, PlayerId, AIModes.EnemyPvpAi));
				else 
					scheduler.AddProcessor (new App.Battle.AISM.AIStateMachine (config.Enemy.AISetup, new App.Battle.AISM.PressureAI (EnemyId, GetBattleModel (EnemyId), Factory, config.Enemy.Team, config.Level, data, rng, Lookup), this, Lookup, config, targets));
				CreateMeteorStorm (config.StormCountdown, config.StormPower);
				break;
			case BattleModes.Pvp:
				scheduler.AddProcessor (new App.Battle.AISM.WeightedAI (this, Lookup, config, targets, rng, EnemyId, PlayerId, AIModes.EnemyPvpAi));
				break;
			case BattleModes.Hotseat:
				scheduler.AddProcessor (new WthOMatProcessor (0, this, Lookup, GetBattleModel (PlayerId)));
				scheduler.AddProcessor (new WthOMatProcessor (1, this, Lookup, GetBattleModel (EnemyId)));
				break;
			case BattleModes.Sync:
				// Both players' actions and taunts come and go through the pvp server.
				syncPvp = new SyncPvpProcessor (this, Lookup, Root.Instance.Session.PvpServerConnection);
				scheduler.AddProcessor (syncPvp);
				break;
			}
			// Autoplay is added in every mode and controls the player side against the enemy.
			// SetAutoplay only flips its Paused flag.
			autoPlayAI = new WeightedAI (this, Lookup, config, targets, rng, PlayerId, EnemyId, AIModes.Autoplay);
			scheduler.AddProcessor (autoPlayAI);

        }

        /// <summary>
        /// Catches up in whole steps. From 0, Update(70) runs the scheduler twice, leaving PlayTime
        /// at 66 and 4 ms carried into the next call. Update(20) would run nothing.
        /// </summary>
        public void Update(int elapsedTimeMs)
        {
            realTime += elapsedTimeMs;
            while (realTime >= PlayTime + FRAME_LIMIT_MS)
            {
                PlayTime += FRAME_LIMIT_MS;
                scheduler.Run(FRAME_LIMIT_MS);
            }
        }

		public void SetAutoplay(bool enable)
		{
			autoPlayAI.Paused = !enable;
		}

        /// <summary>
        /// Returns null before InitEntities. Otherwise it builds one model per player id on first
        /// request and reuses it afterwards. An id missing from Players throws
        /// KeyNotFoundException.
        /// </summary>
        public IBattleUiModel GetBattleModel(int playerId)
        {
            if (!initialized)
            {
                return null;
            }
            {
                IBattleUiModel result = null;
                if (cachedBattleModels.TryGetValue(playerId, out result))
                    return result;
            }
            IBattleUiModel model = new BattleUiModel(Manager, Lookup, Factory, Events, Players[playerId].UnitIds, playerId);
            cachedBattleModels[playerId] = model;
            return model;
        }

        public int SummonEnemyUnit(UnitStats unitStats)
        {
            return Factory.CreateUnit(EnemyId, unitStats);
        }

        /// <summary>
        /// A spell the player aimed by hand starts at the chosen logic position, for its side.
        /// </summary>
        public void PlayerUsedEffect(CombatSide side, float pos, EffectStats effect)
        {
            Factory.CreateEffect(side, pos, effect);
        }

        /// <summary>
        /// Sends the player's taunt to the opponent; only Sync battles have a server to send it to.
        /// </summary>
        public void PlayerTaunt(string txtId)
        {
            // syncPvp is assigned only in Sync mode; in any other mode this call meets a null
            // reference.
            syncPvp.Taunt(txtId);
        }

		public void OnGameOver(MissionRecord record){
			// Stops every processor added with tag 2. Untagged processors and the AI processors
			// continue.
			scheduler.RemoveByTag (2);
			// Sets idle animation on entities selected by the combined Stats and Moving ids, with
			// the Stunned id passed as the second filter.
			Manager.RunOn (Lookup.Stats.Id | Lookup.Moving.Id, Lookup.Stunned.Id, i => {
				Lookup.Visual[i].SetAnimationState(AnimationStates.ToIdle);
			});
		}

        private void CreateMeteorStorm( int countdown, int power)
        {
			// The storm is a neutral, logic-only effect at position 0. Its charge-up time is the
			// configured countdown and its power comes from the config.
			int entity = Factory.CreateEffect(CombatSide.Neutral, 0f, new EffectStats() { Name = "MeteorStorm", Type = "MeteorStorm", Id = "MeteorStorm", LogicOnly = true, ChargeUpTime = countdown, Cooldown = 3000, Power = power });
            Lookup.EffectProgress.SetProgress(entity, -2);
        }

        public class PlayerInfo
        {
            public List<int> UnitIds = new List<int>();
        }

    }
}
