/*
 * Each frame, including in edit mode, turns this object to face TowardTr when one is set.
 */
using UnityEngine;

namespace App {
	[ExecuteInEditMode]
	public class RotateToward : MonoBehaviour {

		public Transform TowardTr;

		void Update () {
			if (TowardTr != null) transform.LookAt (TowardTr);
		}
	}
}
