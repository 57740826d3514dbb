/*
 * Drives an ICamera's position, rotation and zoom through LeanTween tweens. Each tween runs on a
 * newly created temporary GameObject, which the completion callback destroys just before or after
 * calling the caller's onComplete. Every tweened method returns the LTDescr. When time is zero,
 * the Vector3 Move and float Zoom overloads apply the value at once and return null instead.
 * Position, rotation or zoom are read from the camera when a call starts and written to it on
 * every tween update.
 */
using UnityEngine;
using System;
using Lib.Vis;
using Lib.Act;
using App.Battle.Components;

namespace App.Vis
{
	public class CameraController
	{
		public ICamera	camera;

		public CameraController( ICamera camera )
		{
			this.camera = camera;
		}
		/// <summary>
		/// Samples the spline at the tween's progress, which runs from 0 to 1 over time, so Point
		/// is expected to cover the path on that range; this overload has no zero-time shortcut.
		/// </summary>
		public LTDescr Move( Spline spline, float time, bool useLimits, Action onComplete = null )
		{
			GameObject tmpGo = new GameObject( "BattleCameraScripter_MoveSpline" );

			//Animate
			LTDescr tween = LeanTween.value( tmpGo, 0.0f, 1.0f, time );
			tween.setOnUpdate( (float t) => 
			{ 
				camera.SetPosition( spline.Point( t ), useLimits );
			} );
			tween.setOnComplete( () => 
			{ 
				GameObject.Destroy( tmpGo );
				if ( onComplete != null ) 
				{
					onComplete();
				}
			} );

			return tween;
		}


		public LTDescr Move( Vector3 dst, float time, bool useLimits, Action onComplete = null )
		{
			// With zero time the camera jumps, onComplete runs before this method returns, and the
			// result is null, so callers must check it before chaining on the tween.
			if ( time == 0.0f )
			{
				camera.SetPosition( dst, useLimits );
				if ( onComplete != null )
				{
					onComplete();
				}
				return null;
			}

			GameObject tmpGo = new GameObject( "BattleCameraScripter_Move" );
			// The helper starts at the camera position, so LeanTween.move eases from there to dst,
			// and each update copies the helper's eased position into the camera.
			tmpGo.transform.position = camera.Position;

			//Animate
			LTDescr tween = LeanTween.move( tmpGo, dst, time ).setEase( LeanTweenType.easeOutQuad );
			tween.setOnUpdate( ( Vector3 pos ) => camera.SetPosition( pos, useLimits ), null );
			tween.setOnComplete( () => 
			{ 
				GameObject.Destroy( tmpGo );
				if ( onComplete != null ) 
				{
					onComplete();
				}
			} );

			return tween;
		}

		public LTDescr Rotate( float byAngle, float time, Action onComplete = null )
		{
			GameObject tmpGo = new GameObject( "BattleCameraScripter_Rotate" );
			tmpGo.transform.position = camera.Position;
			// Rotation is relative to the angle read here: from 10 with byAngle 4, the camera
			// turns linearly from 10 to 14.
			float startAngle = camera.Rotation;

			//Animate
			LTDescr tween = LeanTween.value( tmpGo, 0.0f, byAngle, time ).setEase( LeanTweenType.linear );
			tween.setOnUpdate( (float value) => camera.SetRotation( startAngle + value ) );
			tween.setOnComplete( () => 
			{ 
				if ( onComplete != null ) 
				{ 
					onComplete();
				}
				GameObject.Destroy( tmpGo );
			} );

			return tween;
		}

		/// <summary>
		/// Progress runs from 0 to 1 over time with easeOutQuad and is used as the curve's time, so
		/// the curve should be authored on that range. Curve values are absolute zooms, or offsets
		/// from the zoom at call time when isRelative is set.
		/// </summary>
		public LTDescr ZoomWithNormalizedCurve( AnimCurve curve, bool isRelative, bool useLimits, float time, Vector3? center = null, Action onComplete = null )
		{
			GameObject tmpGo = new GameObject( "BattleCameraScripter_ZoomCurveNormalized" );
			tmpGo.transform.position = camera.Position;

			//Animate
			LTDescr tween = LeanTween.value( tmpGo, 0.0f, 1.0f, time ).setEase( LeanTweenType.easeOutQuad );
			float startZoom = camera.Zoom;

			tween.setOnUpdate( (float value) =>
			{ 
				float zoomValue = curve.Curve.Evaluate( value );
				if ( isRelative )
				{
					// Example: a starting zoom of 5 and a curve value of -1.5 give a zoom of 3.5.
					zoomValue += startZoom;
				}
				if ( center == null )
				{
					camera.SetZoom( zoomValue, useLimits );
				}
				else
				{
					camera.SetZoom( zoomValue, center.Value, useLimits );
				}
			} );

			tween.setOnComplete( () => 
			{ 
				GameObject.Destroy( tmpGo );
				if ( onComplete != null ) { onComplete(); }
			} );
			return tween;
		}

		public LTDescr Zoom( AnimCurve curve, bool isRelative, bool useLimits, Vector3? center = null, Action onComplete = null )
		{
			GameObject tmpGo = new GameObject( "BattleCameraScripter_ZoomCurve" );
			tmpGo.transform.position = camera.Position;


			// Duration equals the last key's time, and progress walks the curve in its own time
			// units, so a curve ending at 2 plays for 2 seconds; the curve needs at least one key.
			float max = curve.Curve.keys[ curve.Curve.keys.Length - 1 ].time;

			//Animate
			LTDescr tween = LeanTween.value( tmpGo, 0.0f, max, max ).setEase( LeanTweenType.easeOutQuad );
			float startZoom = camera.Zoom;

			tween.setOnUpdate( (float value) =>
			{ 
				float zoomValue = curve.Curve.Evaluate( value );
				if ( isRelative )
				{
					zoomValue += startZoom;
				}
				if ( center == null )
				{
					camera.SetZoom( zoomValue, useLimits );
				}
				else
				{
					camera.SetZoom( zoomValue, center.Value, useLimits );
				}
			} );

			tween.setOnComplete( () => 
			{ 
				if ( onComplete != null ) { onComplete(); }
				GameObject.Destroy( tmpGo );
			} );
			return tween;
		}

		public LTDescr Zoom( float dst, float time, bool useLimits, Vector3? center = null, Action onComplete = null )
		{
			if ( time == 0.0f )
			{
				if ( center == null )
				{
					camera.SetZoom( dst, useLimits );
				}
				else
				{
					camera.SetZoom( dst, center.Value, useLimits );
				}
				if ( onComplete != null )
				{
					onComplete();
				}
				return null;
			}

			// Unlike the curve overloads, this tween starts from camera.OrthographicSize rather
			// than camera.Zoom: size 5 to dst 3 over 1 second eases from 5 down to 3.
			GameObject tmpGo = new GameObject( "BattleCameraScripter_Zoom" );
			tmpGo.transform.position = camera.Position;

			//Animate
			LTDescr tween = LeanTween.value( tmpGo, camera.OrthographicSize, dst, time ).setEase( LeanTweenType.easeOutQuad );

			tween.setOnUpdate( (float value) => 
			{ 
				if ( center == null )
				{
					camera.SetZoom( value, useLimits );
				}
				else
				{
					camera.SetZoom( value, center.Value, useLimits );
				}
			} );
			tween.setOnComplete( () =>
			{ 
				if ( onComplete != null ) 
				{ 
					onComplete();
				}
				GameObject.Destroy( tmpGo );
			} );
			return tween;
		}
	}
}
