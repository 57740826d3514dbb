/*
 * Builds an activity that, when run, flies the camera along a spline while applying an absolute
 * normalized zoom curve over the same time; onFinished is called when the move ends.
 */
using UnityEngine;
using Lib.Act;

namespace App.Vis.Cs
{
	public class BenchmarkFly
	{
		public static Activity Create( CameraController camController, EnvFlyThrough flyThrough, float time, System.Action onFinished  )
		{
			Activity activity = new Activity( "BenchmarkFly" );
			activity.RunAction = delegate()
			{
				camController.ZoomWithNormalizedCurve( flyThrough.ZoomCurve, false, true, time );
				camController.Move( flyThrough.FlySpline, time, false, onFinished );
			};

			return activity;
		}
	}
}
