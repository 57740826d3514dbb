/*
 * Exposes the UiBattleFactory.Config through one getter method.
 */
using UnityEngine;
using App.Usr.Data;
using Lib;

namespace App.Vis
{
	public interface IUiBattleFactory
	{
		UiBattleFactory.Config GetCfg();
	}
}
