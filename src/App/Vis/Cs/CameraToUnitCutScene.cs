/*
 * Builds an activity that tweens the camera zoom to a fixed 5 over time and finishes when the
 * tween completes; with zero time it finishes inside RunAction itself.
 */
using UnityEngine;
using Lib.Act;

namespace App.Vis.Cs
{
	public class CameraToUnitCutScene
	{
		public static Activity Create( CutSceneContext context, float time, bool useLimits, Visual visual )
		{
			Activity activity = new Activity( "CameraToUnitCutScene" );

			activity.RunAction = delegate()
			{
				context.CameraController.Zoom( 5.0f, time, useLimits, null, delegate() 
				{ 
					activity.Finished = true;
				} );
			};
			
			return activity;
		}
	}
}
