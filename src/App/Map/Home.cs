/*
 * Reports a mouse-up on this object's collider to ClickAction, passing itself. Nothing happens
 * when no handler is set.
 */
using UnityEngine;
using System;

namespace App.Map
{
	public class Home : MonoBehaviour
	{
		public Action<Home> ClickAction;

		void OnMouseUp()
		{
			if (ClickAction != null)
				ClickAction(this);
		}
	}
}
