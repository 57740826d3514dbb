/*
 * Handles taunt speech bubbles for synchronous battles. InitSpeechBubble stores the session and
 * summoner visuals, and in Sync mode it subscribes to the battle's taunt event and wires the
 * view's speech buttons. A click shows the player's bubble locally and sends the taunt. Incoming
 * taunt events show a bubble only for the opponent's summoner. Each side's bubble is created on
 * first use and reused after that.
 */
using App.Battle;
using App.Battle.Components;
using App.Vis;
using Lib.Ui;
using UnityEngine;

namespace App.Ui
{
    public class TauntController : MonoBehaviour
    {
        private BattleSpeechBubble playerSpeechBubbleCntr;
        private BattleSpeechBubble enemySpeechBubbleCntr;
        private TauntView view;
        private IBattleSession battleSession;
        private Visual playerSummoner;
        private Visual enemySummoner;

        private void Awake()
        {
            // Expects a TauntView on the same object. InitSpeechBubble uses it, so Awake must run
            // first.
            view = GetComponent<TauntView>();
        }

        public void InitSpeechBubble(IBattleSession battleSession, Visual playerSummoner, Visual enemySummoner)
        {
            this.battleSession = battleSession;
            this.playerSummoner = playerSummoner;
            this.enemySummoner = enemySummoner;

            // Outside Sync mode nothing is subscribed or wired, and the view's taunt button stays
            // non-interactable.
            if (CanActivate())
            {
                battleSession.BattleLogic.Events.OnTaunt += OnTaunt;
                view.InitSpeechBubble();
                
                for (var i = 0; i < view.SpeechButtons.Count; i++)
                {
                    // Declared inside the loop, so each click handler captures its own button
                    // rather than the last one.
                    var button = view.SpeechButtons[i];
                    button.onClick.AddListener(()=>
                    {
                        view.ShowHideSpeakBubble();
                        string txtId = button.GetComponentInChildren<TextExt>().TextId;
                        // The player's own bubble is shown locally before the taunt is sent, so
                        // OnTaunt skips it when it comes back.
                        ShowSpeechBubble(false, txtId);
                        battleSession.BattleLogic.PlayerTaunt(txtId);
                    });
                }
            }
        }
        
        private void ShowSpeechBubble(bool fromEnemy , string txt)
        {
            BattleSpeechBubble bubbleCntr = fromEnemy ? enemySpeechBubbleCntr : playerSpeechBubbleCntr;
            if (bubbleCntr == null)
            {
                // Created lazily and cached in the side's field, so every later taunt from that
                // side reuses this bubble.
                bubbleCntr = Root.Instance.Res.Instantiate<BattleSpeechBubble>("Prefabs/Battle/SpeechBubble");
                Transform poi = null;
                
                if (fromEnemy)
                {
                    enemySpeechBubbleCntr = bubbleCntr;
                    poi = enemySummoner.Poi("speech");
                }
                else
                {
                    playerSpeechBubbleCntr = bubbleCntr;
                    poi = playerSummoner.Poi("speech");
                }

                // If the summoner has no "speech" point, the bubble is used without Init being
                // called.
                if (poi != null)
                {
                    bubbleCntr.Init(poi);
                }
            }

            bubbleCntr.Show(Root.Instance.Text.GetText(txt), 4, this.battleSession, !fromEnemy);
        }

        private void OnTaunt(IVisualUnit summoner, string txtId)
        {
            int summonerId = summoner.Id;
            // When sides are flipped, the logic's Player team is the opponent on this screen.
            // Either branch therefore shows a bubble only for the opponent's taunts.
            if (battleSession.BattleLogic.FlippedSides)
            {
                if (battleSession.BattleLogic.Lookup.Team[summonerId] == CombatSide.Player)
                {
                    ShowSpeechBubble(true, txtId);
                }
            }
            else
            {
                if (battleSession.BattleLogic.Lookup.Team[summonerId] == CombatSide.Enemy)
                {
                    ShowSpeechBubble(true, txtId);
                }
            }
        }

        private bool CanActivate()
        {
            return battleSession.BattleMode == BattleModes.Sync;
        }
    }
}
