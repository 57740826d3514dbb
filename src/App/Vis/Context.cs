/*
 * Holds references to the services and battle objects that the visual layer shares, as plain
 * public fields with no behaviour of their own.
 */
using App.Battle;
using App.Vis.Eff;
using Lib.Res;
using Lib.Ui;

namespace App.Vis
{
    public class Context
    {
        public IResourceManager ResourceManager;
        public UiManager UIManager;
        public IEffectManager Effects;
        public BattleEnv BattleEnv; //battle stage
        public BattleVisual BattleVis;
        public IBattleSession BattleSession;
        public BattleLogic  BattleLogic;
        public Lib.IPersistentData PersistentData;
        public Lib.Res.ITextManager TextManager;
        public Dbg.BaseLog Log;
    }
}
