/*
 * Plays a short dramatic sequence around one battle unit. The UI is hidden, the camera centres on
 * the unit, and important nearby units and effects are raised onto the CutSceneFg sorting layer. A
 * boss-intro background and a zoom curve then play, after which the camera, layers, UI and input
 * are put back. Create builds only the first two steps; the rest of the chain is built and run
 * inside the centring step's CompleteAction, because it needs the camera zoom and height recorded
 * when that step runs. The static currentVisual lets OnEffectedCreated, subscribed while the scene
 * is active, lift newly started effects of that unit too.
 */
using System.Collections.Generic;
using App.Battle.Components;
using App.Ui;
using App.Vis.Addons;
using App.Vis.Cs;
using App.Vis.Eff;
using Lib.Act;
using Lib.Ui;
using Lib.Vis;
using App.Vis.Library;
using UnityEngine;

namespace App.Vis.Cs
{
  public class ImportantMomentCutScene
  {
    /// <summary>
    /// Durations in seconds for the quick move to the unit, each background dim and the camera
    /// tilt.
    /// </summary>
    private const float camMoveToUnitTime = 0.1f;

    private const float dimBgTime = 0.1f;

    private const float rotateCamTime = 0.1f;

    /// <summary>
    /// Visual passed to the most recent Create call and read by OnEffectedCreated; a later Create
    /// replaces it.
    /// </summary>
    private static Visual currentVisual;

    /// <summary>
    /// Chooses which units stay in front of the dim background by the unit's prototype name. For
    /// Peasant1, Angela1, Suicider1 and Knight1 it keeps enemies within 3 units horizontally plus
    /// the unit. For Druid1 and Grandpa1 it keeps the unit, its first owned projectile and that
    /// projectile's target. For Barrel1 and Mortar1 it keeps every enemy plus the unit. Any other
    /// name gives an empty list.
    /// </summary>
    public static List<IVisualUnit> FindImportantCharactersOnBattlefield(Visual importantVisual, CutSceneContext context)
    {
      if (importantVisual.Prototype.name.Equals("Peasant1") || importantVisual.Prototype.name.Equals("Angela1") || importantVisual.Prototype.name.Equals("Suicider1") || importantVisual.Prototype.name.Equals("Knight1"))
      {
        // Example: a unit at position 10 keeps enemies strictly between 7 and 13.
        var list = context.BattleVisual.Manager.VisualEntities.FindAll(x => (x as Visual).Side == CombatSide.Enemy && Mathf.Abs(x.Position - importantVisual.Position) < 3f);
        list.Add(importantVisual);
        return list;
      }
      if (importantVisual.Prototype.name.Equals("Druid1") || importantVisual.Prototype.name.Equals("Grandpa1"))
      {
        var liftedUnits = new List<IVisualUnit>();
        liftedUnits.Add(importantVisual);
        for (int i = 0; i < context.BattleVisual.Manager.VisualEntities.Count; i++)
        {
          ProjectileVisual projectileVisual = context.BattleVisual.Manager.VisualEntities[i] as ProjectileVisual;
          if (projectileVisual != null && ReferenceEquals(projectileVisual.Owner, importantVisual))
          {
            liftedUnits.Add(projectileVisual);
            if (projectileVisual.Target != null)
            {
              liftedUnits.Add(projectileVisual.Target);
            }
            // Stops at the first projectile this unit owns, so at most one projectile and one
            // target are added.
            break;
          }
        }
        return liftedUnits;
      }
      if (importantVisual.Prototype.name.Equals("Barrel1") || importantVisual.Prototype.name.Equals("Mortar1"))
      {
        var list = context.BattleVisual.Manager.VisualEntities.FindAll(x => (x as Visual).Side == CombatSide.Enemy);
        list.Add(importantVisual);
        return list;
      }
      return new List<IVisualUnit>();
    }

    /// <summary>
    /// Only Suicider1 adds extra objects: the GameObjects of effects owned by its GameObject whose
    /// name contains Explosion, found through the BattleSession located in the scene.
    /// </summary>
    public static List<GameObject> FindOtherImportantObjects(Visual importantVisual, CutSceneContext context)
    {
      if (importantVisual.Prototype.name.Equals("Suicider1"))
      {
        BattleSession battleSession = Object.FindObjectOfType<BattleSession>();
        List<IEffect> explosions = (battleSession.BattleVisual.Effects as EffectManager).Effects.FindAll(x => ReferenceEquals(x.Owner, importantVisual.gameObject) && x.Name.Contains("Explosion"));
        List<GameObject> explosionObjects = new List<GameObject>(explosions.Count);
        explosions.ForEach(x => explosionObjects.Add(x.Go()));
        return explosionObjects;
      }
      return new List<GameObject>();
    }

    /// <summary>
    /// Horizontal camera offset as a fraction of camera width: 0.07 normally and 0.19 for Druid1,
    /// Grandpa1 and Mortar1. For example, a width of 20 gives 1.4 or 3.8 world units in +x from the
    /// unit.
    /// </summary>
    public static float GetCamXoffset(Visual importantVisual)
    {
      float result = 0.07f;
      if (importantVisual.Prototype.name.Equals("Druid1") || importantVisual.Prototype.name.Equals("Grandpa1") || importantVisual.Prototype.name.Equals("Mortar1"))
      {
        result = 0.19f;
      }
      return result;
    }

    /// <summary>
    /// Returns the head of the chain; the caller must run it, and activityManager is also used to
    /// run the rest of the chain once centring completes.
    /// </summary>
    public static Activity Create(CutSceneContext context, ActivityManager activityManager, Visual visual)
    {
      currentVisual = visual;
      Activity activity = CutSceneUtils.DisplayUi(false);
      // Defaults used only if the centring step's run handler never fires; when it runs they are
      // overwritten with the live camera values.
      float inititalZoom = 5f;
      float initialPosY = context.BattleCamera.Position.y;
      // Centres the camera on the unit almost instantly; the extra run handlers record the camera
      // zoom and height and hide the unit's Bar addon for the scene.
      Activity camCenterToUnit = CameraToUnitCutScene.Create(context, 0.001f, false, visual);
      camCenterToUnit.RunAction += delegate
      {
        inititalZoom = context.BattleCamera.Zoom;
        initialPosY = context.BattleCamera.Position.y;
      };
      camCenterToUnit.RunAction += delegate
      {
        Bar addon = visual.GetAddon<Bar>();
        if (addon != null)
        {
          addon.Hide();
        }
      };
      activity.SetNext(camCenterToUnit);
      // Runs once centring is done. Every step built here reads inititalZoom and initialPosY after
      // they have been recorded, which is why the chain is assembled here and not in Create.
      camCenterToUnit.CompleteAction = delegate
      {
        BattleSession battleSession = Object.FindObjectOfType<BattleSession>();
        List<IVisualUnit> importantUnits = null;
        List<GameObject> otherImportantObjects = null;
        // position is the camera after centring; its x is where the camera returns before the UI
        // comes back.
        Vector3 position = context.BattleCamera.Position;
        float zoom = context.BattleCamera.Zoom;
        // Target x is the unit position plus the GetCamXoffset fraction of camera width; the
        // camera's current y is kept.
        Vector3 camTarget = visual.transform.position + new Vector3(context.BattleCamera.Size.x * GetCamXoffset(visual), 0f, 0f);
        camTarget.y = position.y;
        Activity movingCamToUnit = CutSceneUtils.MoveCameraTo(context.CameraController, camTarget, camMoveToUnitTime);
        // Units and effects are chosen when this step runs, so the set reflects the battle at that
        // moment; subscribing to OnEffectStarted also lifts Suicider1 effects that start later.
        movingCamToUnit.RunAction += delegate
        {
          importantUnits = FindImportantCharactersOnBattlefield(visual, context);
          importantUnits.ForEach(delegate (IVisualUnit x)
          {
            Visual unitVisual = x as Visual;
            if (unitVisual != null)
            {
              unitVisual.gameObject.AddSortingLayer("CutSceneFg");
            }
          });
          otherImportantObjects = FindOtherImportantObjects(visual, context);
          otherImportantObjects.ForEach(delegate (GameObject x)
          {
            if (x != null)
            {
              x.AddSortingLayer("CutSceneFg");
            }
          });
          battleSession.BattleVisual.Effects.OnEffectStarted += OnEffectedCreated;
        };
        // Returns the camera to the centred x and the height recorded before centring, with limits
        // applied.
        Activity showCamCenterToUnit = CutSceneUtils.MoveCameraTo(context.CameraController, new Vector3(position.x, initialPosY, position.z), 0.001f, true);
        Activity showUi = CutSceneUtils.DisplayUi(true);
        // Fades the dim background in from 0 to 1 and keeps it. Its completion shows the Bar
        // again, puts lifted units and objects back on the Default layer, and stops listening for
        // new effects.
        Activity fromMaxToOne = CutSceneUtils.DimEnv(0f, 1f, dimBgTime, false);
        fromMaxToOne.CompleteAction += delegate
        {
          Bar addon = visual.GetAddon<Bar>();
          if (addon != null)
          {
            addon.Show();
          }
          importantUnits.ForEach(delegate (IVisualUnit x)
          {
            Visual unitVisual = x as Visual;
            if (unitVisual != null)
            {
              unitVisual.gameObject.AddSortingLayer("Default");
            }
          });
          otherImportantObjects.ForEach(delegate (GameObject x)
          {
            if (x != null)
            {
              x.AddSortingLayer("Default");
            }
          });
          battleSession.BattleVisual.Effects.OnEffectStarted -= OnEffectedCreated;
        };
        // Fades the background back out and destroys it, after the UI is shown.
        Activity fromOneToMax = CutSceneUtils.DimEnv(1f, 0f, dimBgTime, true);
        // A tilt of 4 over 0.1 s; camRedJitter undoes it almost instantly with -4.
        Activity rotateCamRight = CutSceneUtils.RotateCameraBy(context.CameraController, 4f, rotateCamTime);
        Activity camRedJitter = CutSceneUtils.RotateCameraBy(context.CameraController, -4f, 0.0001f);
        // The zoom curve comes from a prefab chosen by ExtraBig, so large units get their own
        // framing.
        string name = (!visual.ExtraBig) ? "Prefabs/Battle/Env/CutScenes/BossIntroCutScene_CamZoomNormalCharacter" : "Prefabs/Battle/Env/CutScenes/BossIntroCutScene_CamZoomBigCharacter";
        AnimCurve zoomCurve = Root.Instance.Res.LoadPrefab(name).GetComponent<AnimCurve>();
        Activity camZoomIn = CutSceneUtils.ZoomCamera(context.CameraController, zoomCurve, false);
        // inititalZoom is passed by value here, so the zoom restored is the one recorded when
        // centring ran.
        Activity camToInitZoom = CutSceneUtils.SetCameraZoom(context.CameraController, inititalZoom, 0.001f);
        Activity summonerAnim = CreateBossIntroAnim(context, visual);
        Activity block = CutSceneUtils.EnableInput(context, false);
        Activity unblock = CutSceneUtils.EnableInput(context, true);
        // Order: block input, then tilt and zoom curve (passed together), then the intro
        // animation, dim in and layer restore, untilt, zoom restore, camera return, show UI, dim
        // out, and unblock input.
        movingCamToUnit.SetNext(block, rotateCamRight, camZoomIn).SetNext(summonerAnim).SetNext(fromMaxToOne).SetNext(camRedJitter).SetNext(camToInitZoom).SetNext(showCamCenterToUnit).SetNext(showUi).SetNext(fromOneToMax).SetNext(unblock);
        movingCamToUnit.Run(activityManager);
      };
      return activity;
    }

    /// <summary>
    /// Lifts a newly started effect to CutSceneFg only while the current unit is Suicider1 and the
    /// effect belongs to its GameObject; effects without a GameObject are ignored.
    /// </summary>
    private static void OnEffectedCreated(IEffect effect)
    {
      if (effect.Go() == null)
      {
        return;
      }
      if (currentVisual.Prototype.name.Equals("Suicider1") && ReferenceEquals(effect.Owner, currentVisual.gameObject))
      {
        effect.Go().AddSortingLayer("CutSceneFg");
      }
    }

    /// <summary>
    /// Shows the boss-intro background for 2.5 seconds, then resumes the battle session, sets the
    /// unit's animator speed back to 1 and destroys the background.
    /// </summary>
    private static Activity CreateBossIntroAnim(CutSceneContext context, Visual visual)
    {
      Activity activity = new Activity("BossIntroAnim");
      Animator anim = null;
      float endTime = 0f;
      activity.RunAction = delegate
      {
        // The background is deactivated while BossIntroController receives the unit's prototype
        // name, then reactivated.
        anim = Root.Instance.Res.Instantiate("Prefabs/Battle/Env/CutScenes/BossIntroBG2").GetComponent<Animator>();
        anim.gameObject.SetActive(false);
        anim.gameObject.GetComponent<BossIntroController>().Set(visual.Prototype.name);
        anim.gameObject.SetActive(true);
        // Placed at the camera's x and minimum y and rotated with the camera, so it lines up with
        // the tilted view.
        anim.GetComponent<Pivot>().SetPosition(new Vector3(context.BattleCamera.Position.x, context.BattleCamera.MinCoords.y, 0f));
        anim.gameObject.transform.eulerAngles = new Vector3(0f, 0f, context.BattleCamera.Rotation);
        visual.gameObject.SetSortingOrderOffsetBehind(anim.gameObject, new Utils.OrderFilter
        {
          UseBottomFilter = true,
          BottomFilterValue = -20000
        });
        // Example: a run at Time.time 10 gives endTime 12.5, and the first update after 12.5 ends
        // the step; skipping sets endTime to 0 so the next update ends it.
        endTime = Time.time + 2.5f;
        activity.SkipAction = delegate
        {
          endTime = 0f;
        };
      };
      activity.UpdateAction = delegate
      {
        if (!(Time.time <= endTime))
        {
          context.BattleSession.Resume();
          visual.Animator.speed = 1f;
          activity.Finished = true;
          Object.Destroy(anim.gameObject);
        }
      };
      return activity;
    }
  }
}
