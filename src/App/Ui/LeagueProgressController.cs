/*
 * Holds a LeagueProgressView reference for other components to drive.
 */
using UnityEngine;
using App.Db;

namespace App.Ui
{
	public class LeagueProgressController : MonoBehaviour
	{
		public LeagueProgressView View;
	}
}
