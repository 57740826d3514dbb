/*
 * Builds single-step activities for cut scenes: each factory returns an Activity whose RunAction
 * starts the work and sets Finished when it completes, either in the same call or from a callback.
 * The work is hiding the UI, opening a window, waiting, dimming, moving, zooming or rotating the
 * camera, or toggling input. Camera steps drive the CameraController's tweens and, when a tween is
 * returned, install a SkipAction that fires its completion callback early. Callers chain these
 * activities with SetNext and run them through an ActivityManager. The Skip activity watches for a
 * touch and then calls Skip on every activity its manager holds.
 */
using System.Collections.Generic;
using App.Ui;
using Lib;
using Lib.Act;
using Lib.Ui;
using Lib.Vis;
using UnityEngine;

namespace App.Vis.Cs
{
	public class CutSceneUtils
	{
		/// <summary>
		/// Finds the UI manager's first controller that is a GameSceneController, switches its
		/// GameObject on or off, and finishes in the same call.
		/// </summary>
		public static Activity DisplayUi(bool display)
		{
			Activity activity = new Activity("DisplayUi");
			activity.RunAction = delegate
			{
				GameSceneController gameSceneController = Root.Instance.UiManager.Controllers.Find((Controller x) => x is GameSceneController) as GameSceneController;
				gameSceneController.gameObject.SetActive(display);
				activity.Finished = true;
			};
			return activity;
		}

		/// <summary>
		/// Finishes only when the opened window's view raises CloseFinished, so the chain waits
		/// until the window is closed; skipping closes the window by name but does not set Finished
		/// itself.
		/// </summary>
		public static Activity ShowWindow(string name)
		{
			Activity activity = new Activity("ShowWindow " + name);
			activity.RunAction = delegate
			{
				WindowController windowController = Root.Instance.UiManager.WindowManager.OpenWindow(name, null, true, false, false);
				windowController.View.CloseFinished += delegate
				{
					activity.Finished = true;
				};
			};
			activity.SkipAction = delegate
			{
				Root.Instance.UiManager.WindowManager.CloseWindow(name, false);
			};
			return activity;
		}

		/// <summary>
		/// Finishes through a callback scheduled on the frame updater with the given delay; nothing
		/// is scheduled until the activity runs, so the delay counts from run time, not creation
		/// time.
		/// </summary>
		public static Activity Wait(float time)
		{
			Activity activity = new Activity("Wait " + time);
			activity.RunAction = delegate
			{
				Root.Instance.FrameUpdater.Schedule(delegate
				{
					activity.Finished = true;
				}, time);
			};
			return activity;
		}

		/// <summary>
		/// Reuses any DimBg already in the scene and creates one from the prefab only if none
		/// exists, then fades it from fromAlpha to toAlpha. SkipAction is assigned inside
		/// RunAction, so an activity skipped before it runs has no skip behaviour; once it is
		/// running, skipping finishes it at once and destroys the DimBg regardless of destroyAfter.
		/// </summary>
		public static Activity DimEnv(float fromAlpha, float toAlpha, float time, bool destroyAfter)
		{
			Activity activity = new Activity("DimEnv " + fromAlpha + "->" + toAlpha);
			DimBg dimBg = null;
			activity.RunAction = delegate
			{
				dimBg = Object.FindObjectOfType<DimBg>();
				if (dimBg == null)
				{
					dimBg = Root.Instance.Res.Instantiate("Prefabs/Battle/Env/DimBg").GetComponent<DimBg>();
				}
				dimBg.FadeToAlpha(fromAlpha, toAlpha, time);
				// The fade's completion finishes the activity and removes the DimBg only when
				// destroyAfter is set, so a later DimEnv can find and reuse it.
				dimBg.FinishedAction = delegate
				{
					activity.Finished = true;
					if (destroyAfter)
					{
						Object.Destroy(dimBg.gameObject);
					}
				};
				activity.SkipAction = delegate
				{
					dimBg = Object.FindObjectOfType<DimBg>();
					activity.Finished = true;
					Object.Destroy(dimBg.gameObject);
				};
			};
			return activity;
		}

		/// <summary>
		/// Tweens the camera to an absolute position; useLimits is passed straight to the
		/// controller's Move.
		/// </summary>
		public static Activity MoveCameraTo(CameraController controller, Vector3 dst, float time, bool useLimits = false)
		{
			Activity activity = new Activity("MoveCameraTo " + dst);
			activity.RunAction = delegate
			{
				LTDescr tween = controller.Move(dst, time, useLimits, delegate
				{
					activity.Finished = true;
				});
				if (tween != null)
				{
					activity.SkipAction = delegate
					{
						// Skipping calls the tween's completion callback directly, ending the
						// activity without waiting out the tween's duration.
						if (tween != null && tween.onComplete != null)
						{
							tween.onComplete();
						}
					};
				}
			};
			return activity;
		}

		public static Activity MoveCameraBy(CameraController controller, Vector3 by, float time)
		{
			Activity activity = new Activity("MoveCameraBy " + by);
			activity.RunAction = delegate
			{
				// The target is the camera position at run time plus the offset, e.g. (2, 1, 0) +
				// (1, 0, 0) gives (3, 1, 0); limits are not applied.
				Vector3 target = controller.camera.Position;
				target += by;
				LTDescr tween = controller.Move(target, time, false, delegate
				{
					activity.Finished = true;
				});
				if (tween != null)
				{
					activity.SkipAction = delegate
					{
						tween.onComplete();
					};
				}
			};
			return activity;
		}

		/// <summary>
		/// Zooms to an absolute value over time; skipping, as in the other camera steps, fires the
		/// tween's completion callback at once.
		/// </summary>
		public static Activity SetCameraZoom(CameraController controller, float zoom, float time)
		{
			Activity activity = new Activity("SetCameraZoom " + zoom);
			activity.RunAction = delegate
			{
				LTDescr tween = controller.Zoom(zoom, time, false, null, delegate
				{
					activity.Finished = true;
				});
				if (tween != null)
				{
					activity.SkipAction = delegate
					{
						tween.onComplete();
					};
				}
			};
			return activity;
		}

		public static Activity ZoomCameraBy(CameraController controller, float zoomBy, float time)
		{
			Activity activity = new Activity("ZoomCameraBy " + zoomBy);
			activity.RunAction = delegate
			{
				// The target zoom is read when the activity runs, e.g. a current zoom of 5 plus
				// zoomBy 1.5 gives 6.5.
				float targetZoom = controller.camera.Zoom;
				targetZoom += zoomBy;
				LTDescr tween = controller.Zoom(targetZoom, time, false, null, delegate
				{
					activity.Finished = true;
				});
				if (tween != null)
				{
					activity.SkipAction = delegate
					{
						tween.onComplete();
					};
				}
			};
			return activity;
		}

		/// <summary>
		/// Hands the whole curve to the controller's curve overload of Zoom, so the timing comes
		/// from the curve instead of a time argument.
		/// </summary>
		public static Activity ZoomCamera(CameraController controller, AnimCurve curve, bool isCurveNormalized)
		{
			Activity activity = new Activity("ZoomCamera curve");
			activity.RunAction = delegate
			{
				LTDescr tween = controller.Zoom(curve, true, false, null, delegate
				{
					activity.Finished = true;
				});
				if (tween != null)
				{
					activity.SkipAction = delegate
					{
						tween.onComplete();
					};
				}
			};
			return activity;
		}

		public static Activity SetCameraRotation(CameraController controller, float rotation, float time)
		{
			Activity activity = new Activity("SetCameraRotation " + rotation);
			activity.RunAction = delegate
			{
				// Rotate takes a relative angle, so the absolute target is turned into a delta at
				// run time, e.g. target 30 with the camera at 10 rotates by 20.
				float delta = rotation - controller.camera.Rotation;
				LTDescr tween = controller.Rotate(delta, time, delegate
				{
					activity.Finished = true;
				});
				if (tween != null)
				{
					activity.SkipAction = delegate
					{
						tween.onComplete();
					};
				}
			};
			return activity;
		}

		public static Activity RotateCameraBy(CameraController controller, float angle, float time)
		{
			Activity activity = new Activity("RotateCamera " + angle);
			activity.RunAction = delegate
			{
				LTDescr tween = controller.Rotate(angle, time, delegate
				{
					activity.Finished = true;
				});
				if (tween != null)
				{
					activity.SkipAction = delegate
					{
						tween.onComplete();
					};
				}
			};
			return activity;
		}

		/// <summary>
		/// Sets the context's touch manager and finishes in the same call, so a pair of these can
		/// bracket a sequence to block input and then restore it.
		/// </summary>
		public static Activity EnableInput(CutSceneContext context, bool enable)
		{
			Activity activity = new Activity("EnableInput " + enable);
			activity.RunAction = delegate
			{
				context.TouchManager.Enabled = enable;
				activity.Finished = true;
			};
			return activity;
		}

		/// <summary>
		/// Does nothing on run. On each update it checks for a touch, and on the first touch it
		/// skips every activity in its manager and finishes.
		/// </summary>
		public static Activity Skip(CameraController controller)
		{
			Activity activity = new Activity("Skip");
			activity.UpdateAction = delegate
			{
				if (Input.touchCount > 0)
				{
					// The manager's list is copied first so the loop stays valid if skipping an
					// activity changes that list.
					List<Activity> activities = new List<Activity>(activity.ActivityManager.Activities);
					foreach (Activity item in activities)
					{
						item.Skip();
					}
					activity.Finished = true;
				}
			};
			return activity;
		}
	}
}
