/*
 * Creates the visual parts of a battle from the Cfg configuration: units, projectiles, characters,
 * drop items and the environment. UnitCreatedAction is a settable callback that receives each
 * created unit with its stats and id. LoadEnv returns an IEnumerator to step as a Unity coroutine
 * and hands the loaded GameObject to onFinished.
 */
using UnityEngine;
using System;
using App.Battle.Components;

namespace App.Vis
{
    public interface IBattleFactory
    {
        #region Properties

        FactoryConfig Cfg { get; set; }
        Action<IVisualUnit, UnitStats, int> UnitCreatedAction { get; set; }

        #endregion

        #region API

        IVisualUnit CreateUnit(UnitStats stats, int unitId);
        IVisualUnit CreateProjectile(IVisualUnit attacker, IVisualUnit target, int projectileId);
        IVisualUnit CreateCharacter(CharacterStats stats, int charId);
        DropItem CreateDropItem(Visual visual, string id);
        BattleEnv CreateEnv(GameObject envPrefab);

        System.Collections.IEnumerator LoadEnv(string name, Action<GameObject> onFinished);

        #endregion
    }
}
