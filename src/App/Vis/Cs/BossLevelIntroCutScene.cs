/*
 * Assembles the boss intro from chained activities: hide the UI and pause the session, snap the
 * camera toward the player and hide the enemy's bar, then build and run the main sequence once
 * that step completes. The main sequence moves the camera to the boss, shakes, raises and zooms
 * it, and plays the boss title card. It then dims, undoes each camera change, restores UI and
 * input, and sends BossIntroFinished. A skip activity runs beside it; its skip branch restores
 * camera, UI, session and input and sends the same event.
 */
using App.Vis.Library;
using UnityEngine;
using Lib.Act;
using System.Linq;
using Core;
using App.Vis.Addons;
using Lib.Vis;
using App;
using App.Battle.Components;
using Lib.Ui.Evt;
using Event = Lib.Ui.Evt.Event;

namespace App.Vis.Cs
{
	public class BossLevelIntroCutScene
	{
		public static Activity Create( CutSceneContext context, ActivityManager activityManager )
		{
			// The enemy summoner is the first enemy-side character among the visual entities;
			// later steps dereference it, so the scene needs a battle that has one.
			IVisualUnit enemysummoner = context.BattleVisual.Manager.VisualEntities.Find( ( IVisualUnit x ) =>
			{
				var visual = x as Visual;
				return visual.Type == Visual.VisType.Character && visual.Side == CombatSide.Enemy;
			} );

			Activity cutSceneActivity = CutSceneUtils.DisplayUi( false );

			cutSceneActivity.RunAction += delegate 
			{
				context.BattleSession.Pause(true);
			};

			// A 0.001-second duration makes the snap to the player effectively instant.
			Activity activity1 = InitialCameraToPlayerCS.Create( context, 0.001f );
			activity1.RunAction += delegate 
			{
				Bar bar = ( enemysummoner as Visual ).GetAddon<Bar>();
				if ( bar != null )
				{
					bar.Hide();
				}
			};

			cutSceneActivity.SetNext( activity1 );

			// The main sequence is built only here, so camera position and zoom are captured after
			// the snap to the player and reused when moving back or skipping.
			activity1.CompleteAction = delegate 
			{ 
                Visual visual = enemysummoner as Visual;

				var originalCameraPosition = context.BattleCamera.Position;
				var originalCameraZoom = context.BattleCamera.Zoom;

				// Aims 13% of the camera width to the right of the boss, at the current camera
				// height: a width of 20 and a boss x of 30 give x 32.6.
				Vector3 targetPosition = visual.transform.position + ( new Vector3( context.BattleCamera.Size.x * 0.13f, 0.0f, 0.0f ) );
				targetPosition.y = originalCameraPosition.y;
				
				Activity moveCameraToEnemyActivity = CutSceneUtils.MoveCameraTo( context.CameraController, targetPosition, 1.0f, false );

				Activity moveBackActivity = CutSceneUtils.MoveCameraTo( context.CameraController, originalCameraPosition, 0.001f, false );
				
				Activity displayActivity5 = CutSceneUtils.DisplayUi( true );
				
				Activity dim2Activity = CutSceneUtils.DimEnv( 0.0f, 1.0f, 0.2f, false );
				
				dim2Activity.CompleteAction += delegate
				{
					Bar bar = ( enemysummoner as Visual ).GetAddon<Bar>();
					if ( bar != null )
					{
						bar.Show();
					}
				};

				Activity dim2BackActivity = CutSceneUtils.DimEnv( 1.0f, 0.0f, 0.2f, true );

				Activity animShakeActivity = CutSceneUtils.RotateCameraBy( context.CameraController, 4.0f, 0.3f );
				// Rotates back by the same 4 degrees almost instantly later in the chain,
				// cancelling the shake's rotation.
				Activity animShakeBackActivity = CutSceneUtils.RotateCameraBy( context.CameraController, -4.0f, 0.0001f );

				Activity neckArtifactMoveUpActivity = CutSceneUtils.MoveCameraBy( context.CameraController, new Vector3( 0.0f, 1f, 0.0f ), 0.19f );

				string curvePrefab = visual.ExtraBig ? "Prefabs/Battle/Env/CutScenes/BossIntroCutScene_CamZoomBigCharacter" : "Prefabs/Battle/Env/CutScenes/BossIntroCutScene_CamZoomNormalCharacter";
				var curveObj = Root.Instance.Res.LoadPrefab( curvePrefab );
				AnimCurve curve = curveObj.GetComponent<AnimCurve>();
				Activity zoomCameraActivityUnityCurve = CutSceneUtils.ZoomCamera( context.CameraController, curve, false );

				Activity zoomCameraBackActivityUnityCurve = CutSceneUtils.ZoomCameraBy( context.CameraController, -curve.MinValue(), 0.001f );
				
				Activity BossIntroCutSceneActivity = CreateBossIntroAnim( context, visual );
				
				Activity skipActivity = CutSceneUtils.Skip( context.CameraController );

				skipActivity.SetSkip( CreateSkipCutScene( context, originalCameraPosition, originalCameraZoom, visual ) );
				
				Activity disableInputActivity = CutSceneUtils.EnableInput( context, false );
				Activity enableInputActivity = CutSceneUtils.EnableInput( context, true );

				// Steps run in the order of this chain, and the event handler is attached to the
				// last chained step, so BossIntroFinished is sent only after input is enabled
				// again.
				moveCameraToEnemyActivity
					.SetNext( disableInputActivity, animShakeActivity, neckArtifactMoveUpActivity, zoomCameraActivityUnityCurve )
					.SetNext( BossIntroCutSceneActivity )
					.SetNext( dim2Activity )
					.SetNext( animShakeBackActivity )
					.SetNext( zoomCameraBackActivityUnityCurve )
					.SetNext( moveBackActivity )
					.SetNext( displayActivity5 )
					.SetNext( dim2BackActivity )
					.SetNext( enableInputActivity )
					.CompleteAction += delegate 
					{ 
                        new Event( Types.BossIntroFinished, string.Empty ).Send();
					};

				// Finishing the skip activity as soon as the camera reaches the boss ties its
				// lifetime to that first move.
				moveCameraToEnemyActivity.CompleteAction += delegate 
				{ 
					skipActivity.Finished = true;
				};
				
				skipActivity.Run( activityManager );
				moveCameraToEnemyActivity.Run( activityManager );

			};

			return cutSceneActivity;
		}

		/// <summary>
		/// The skip path waits 0.1 seconds, dims, snaps the camera back to camPos, shows the UI,
		/// undims and resumes the session, re-enables input and sends BossIntroFinished, so
		/// listeners see the same event whether or not the intro is skipped.
		/// </summary>
		private static Activity CreateSkipCutScene( CutSceneContext context, Vector3 camPos, float camZoom, Visual enemySummoner )
		{
			Activity wait = CutSceneUtils.Wait( 0.10f );
			
			Activity dim2Activity = CutSceneUtils.DimEnv( 0.0f, 1.0f, 0.2f, false );
			
			dim2Activity.CompleteAction += delegate
			{
				Bar bar = enemySummoner.GetAddon<Bar>();
				if ( bar != null ) { bar.Show(); }
			};
			
			Activity resetCameraActivity = CutSceneUtils.MoveCameraTo( context.CameraController, camPos, 0.0001f, false );

			Activity displayActivity5 = CutSceneUtils.DisplayUi( true );

			Activity dim2BackActivity = CutSceneUtils.DimEnv( 1.0f, 0.0f, 0.2f, true );
			
			dim2BackActivity.CompleteAction += delegate 
			{ 
				context.BattleSession.Resume(); 
			};
			
			wait.SetNext( dim2Activity )
				.SetNext( resetCameraActivity )
				.SetNext( displayActivity5 )
				.SetNext( dim2BackActivity )
				.SetNext( CutSceneUtils.EnableInput( context, true ) )
				.CompleteAction += delegate 
				{ 
                    new Event( Types.BossIntroFinished, string.Empty ).Send();
				};
			
			return wait;
		}

		/// <summary>
		/// Builds the 2.5-second title card. On run it spawns the background, shows the text named
		/// after the boss prototype and pauses the session. It places the card at the camera's x on
		/// the camera's bottom edge with the camera's rotation, and orders the boss's sorting
		/// relative to it. The update then resumes the session, restores the boss animator speed
		/// and destroys the card.
		/// </summary>
		private static Activity CreateBossIntroAnim( CutSceneContext context, Visual visual )
		{
			var act = new Activity( "BossIntroAnim" );
			// The 0.1 slowdown applies when the activity is built, which happens before the move
			// to the boss runs, so the boss is already slowed during the camera moves.
			visual.Animator.speed = 0.1f;
			Animator anim = null;
			float endTime = 0.0f;
			act.RunAction = delegate
			{
				anim = Root.Instance.Res.Instantiate( "Prefabs/Battle/Env/CutScenes/BossIntroBG1" ).GetComponent<Animator>();
				anim.gameObject.SetActive( false );
				anim.gameObject.GetComponent<BossIntroController>().Set( visual.Prototype.name );
				context.BattleSession.Pause( true );
				anim.gameObject.SetActive( true );
				var pivot = anim.GetComponent<Pivot>();
				pivot.SetPosition( new Vector3( context.BattleCamera.Position.x, context.BattleCamera.MinCoords.y, 0.0f ) );
				anim.gameObject.transform.eulerAngles = new Vector3( 0.0f, 0.0f, context.BattleCamera.Rotation );
				visual.gameObject.SetSortingOrderOffsetBehind( anim.gameObject, new Utils.OrderFilter { UseBottomFilter = true, BottomFilterValue = -20000 } );
				endTime = Time.time + 2.5f;

				// Skip zeroes endTime, so the next update passes the time check and finishes as
				// usual; the handler is set only once the activity has run.
				act.SkipAction = delegate
				{
					endTime = 0.0f;
				};

			};
			act.UpdateAction = delegate
			{
				if( Time.time > endTime )
				{
					context.BattleSession.Resume();
					visual.Animator.speed = 1.0f;
					act.Finished = true;
					GameObject.Destroy( anim.gameObject );
				}
			};
			return act;
		}	
	}
}
