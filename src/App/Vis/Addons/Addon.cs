/*
 * An empty Unity MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace App.Vis.Addons
{
	public class Addon : MonoBehaviour
	{
		public Addon()
		{
		}
	}
}
