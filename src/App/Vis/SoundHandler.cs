/*
 * Maps battle events to sounds. RCSfxResolver allows every clip and records nothing. SoundHandler
 * looks clips up by name in an ISoundDef and plays them through Root.Instance.Sound. Per-unit
 * attack, impact, death and summon sounds come from the visual's prototype lists, picked at random
 * and gated by the resolver. Mission music is chosen from the mission id, with a fallback track
 * when the def has no entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lib.Snd;
using App.Ui;
using App.Vis;

namespace App.Vis
{
    public class RCSfxResolver : ISfxResolver
    {
        private Dictionary<AudioClip, float> startTimes;

        public RCSfxResolver()
        {
            startTimes = new Dictionary<AudioClip, float>();
        }

        public bool CanPlaySfx(AudioClip clip)
        {
            return true;
        }

        public void RecordSfx(AudioClip clip)
        {
        }
    }

    public class SoundHandler
    {
        private ISoundDef soundDef;
        private ISfxResolver sfxResolver;
        private Context context;

        public SoundHandler(Context context, ISoundDef soundDef, ISfxResolver sfxResolver)
        {
            // A null def is replaced with EmptySoundDef, so later calls on soundDef need no null
            // checks.
            this.soundDef = soundDef != null ? soundDef : new EmptySoundDef();
            // The resolver is stored as given and is consulted only when PlayClip is asked to use
            // it.
            this.sfxResolver = sfxResolver;
            this.context = context;
        }

        public void OnBattleWon()
        {
            // Battle music stops before the outcome clip plays.
            StopBattleMusic();
            PlayClip( soundDef.GetSfxClip("victory"));
        }

        public void OnBattleLost()
        {
            StopBattleMusic();
            PlayClip(soundDef.GetSfxClip("defeat"));
        }

        public void OnUnitUse(BattleButtonController unit)
        {
            PlayClip(soundDef.GetSfxClip("button_unit"));
        }

        public void OnSkillUse(BattleButtonController unit)
        {
            PlayClip(soundDef.GetSfxClip("button_skill"));
        }

        public void OnConsumableUse(BattleButtonController unit)
        {
            PlayClip(soundDef.GetSfxClip("button_consumable"));
        }

        public void OnFriendUse(BattleButtonController unit)
        {
        }

        public void OnEnergyUpgradeUse(BattleButtonController unit)
        {
            PlayClip(soundDef.GetSfxClip("button_energy"));
        }

        public void OnUnitSummoned(Battle.Components.IVisualUnit unit, Battle.Components.IVisualUnit owner)
        {
            // The owner is read as a Visual. Only the Player side gets the player summon sound;
            // any other side gets the opponent one.
            if ((owner as Visual).Side == Battle.Components.CombatSide.Player)
                PlayClip(soundDef.GetSfxClip("unit_summon_player"));
            else
                PlayClip(soundDef.GetSfxClip("unit_summon_opponent"));
        }

        public void OnAttack(Visual visual)
        {
            if (visual.Prototype.AttackSfx != null && visual.Prototype.AttackSfx.Count > 0)
            {
                // The empty-list check guards GetRandomClip, which needs at least one clip.
                PlayClip(GetRandomClip(visual.Prototype.AttackSfx), true);
            }
        }

        public void OnImpact(Visual visual)
        {
            if (visual.Prototype.ImpactSfx != null && visual.Prototype.ImpactSfx.Count > 0)
            {
                PlayClip(GetRandomClip(visual.Prototype.ImpactSfx), true);
            }
        }

        public void OnDeath(Visual visual)
        {
            if (visual.Prototype.DeathSfx != null && visual.Prototype.DeathSfx.Count > 0)
            {
                PlayClip(GetRandomClip(visual.Prototype.DeathSfx), true);
            }
        }

        public void OnUnitCreated(Battle.Components.IVisualUnit vunit, Battle.Components.IVisualUnit vowner)
        {
            var visual = vunit as Visual;

            if (visual.Prototype.SummonSfx != null && visual.Prototype.SummonSfx.Count > 0)
            {
                PlayClip(GetRandomClip(visual.Prototype.SummonSfx), true);
            }
        }

        public void OnMissionStarted(string missionId)
        {
            // Harder variants reuse the main track: "ep01_hard02" becomes "ep01_main02".
            missionId = missionId.Replace("hard", "main");
            missionId = missionId.Replace("hell", "main");
            PlayMusic(missionId);
        }

        public void OnWinLooseOutroSkip()
        {
            // Skipped for EmptySoundDef. For a real def, the victory and defeat clips are stopped
            // by their clip names.
            if (soundDef != null && soundDef.GetType() != typeof(EmptySoundDef))
            {
                Root.Instance.Sound.StopSfx(soundDef.GetSfxClip("victory").name);
                Root.Instance.Sound.StopSfx(soundDef.GetSfxClip("defeat").name);
            }
        }

        /// <summary>
        /// A null clip plays nothing. With the resolver, a clip is recorded only after it was
        /// allowed and played.
        /// </summary>
        public void PlayClip(AudioClip clip, bool useSfxResolver = false)
        {
            if (clip != null)
            {
                if (useSfxResolver)
                {
                    if (sfxResolver.CanPlaySfx(clip))
                    {
                        Root.Instance.Sound.PlaySfx(clip);
                        sfxResolver.RecordSfx(clip);
                    }
                }
                else
                {
                    Root.Instance.Sound.PlaySfx(clip);
                }
            }
        }

        private void PlayMusic(SoundDef.SoundInfo soundInfo)
        {
            if (soundInfo.Clip != null)
            {
                Root.Instance.Sound.PlayMusic(soundInfo.Clip, soundInfo.Volume);
            }
            else
            {
                // When the def holds no loaded clip, it is loaded by name asynchronously and
                // played at the def's volume once ready.
                Root.Instance.Sound.LoadMusicAsync(soundInfo.ClipName, (clip =>
                {
                    Root.Instance.Sound.PlayMusic(clip, soundInfo.Volume);
                }));
            }
        }

        private void PlayMusic(string musicName, float volume = 1)
        {
            var clipInfo = soundDef.GetMusicClipInfo(musicName);
            if (clipInfo == null)
            {
                // An unknown name is logged and the "ep01_main01" track is played instead.
                Dbg.Log.Error("SoundHandler.PlayMusic() " + musicName + " no clipInfo found in soundef");
                clipInfo = soundDef.GetMusicClipInfo("ep01_main01");
            }
            PlayMusic(clipInfo);
        }

        private AudioClip GetRandomClip(List<AudioClip> clips)
        {
            // Random.Range with ints excludes the upper bound, giving an index from 0 to Count-1.
            return clips[UnityEngine.Random.Range(0, clips.Count)];
        }

        private void StopBattleMusic()
        {
            Root.Instance.Sound.StopMusic();
        }
    }
}
