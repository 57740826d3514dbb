/*
 * Grows a beam from the owner's attack point towards the first opposing character found. The
 * target x comes from the battle manager's visual entities, then from every Visual in the scene,
 * and last from a fixed fallback. The beam is parented to the attack point, and each frame extends
 * its scaling part's x scale until the travel time runs out.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace App.Vis.Eff
{
  /// <summary>
  /// Scales the beam length from the source towards the enemy character
  /// </summary>
  public class ScalingBeamEffect : BaseEffect
  {
    [SerializeField]
    private Transform scalingPart;

    [SerializeField] private AudioClip sfx;

    #region settable in the editor

    [SerializeField]
    private float speed;

    #endregion
    
    private bool isRunning;
    private float timer;

    
    #region properties
    #endregion

    #region overrides

    public override bool IsRunning()
    {
      return this.isRunning;
    }

    public override void Run()
    {
      StartCoroutine(RunCoroutine());
    }

    public override bool Stop()
    {
      Destroy();
      return true;
    }
    
    #endregion

    private IEnumerator RunCoroutine()
    {
      this.isRunning = true;

      var sourceVisual = Owner.GetComponent<Visual>();

      var sourceSide = sourceVisual.Side;
      
      float startPos = sourceVisual.Poi(Defs.Poi.Attack).position.x;
      float endPos = 0.0f;

      var character = this.Context.BattleVis.Manager.VisualEntities.Find((x) => { return (x as Visual).Side != sourceSide && (x as Visual).Type == Visual.VisType.Character; });
      if(character == null)
      {
        character = UnityEngine.Object.FindObjectsOfType<Visual>().ToList().Find((x) => { return x.Side != sourceSide && x.Type == Visual.VisType.Character; });
        if(character == null)
        {
          // With no opposing character at all, the beam runs 50 units forward, positive for the
          // player side and negative otherwise.
          endPos = sourceVisual.Position + (sourceSide == Battle.Components.CombatSide.Player ? 50 : -50);
        }
        else
        {
          endPos = character.Position;
        }
      }
      else
      {
        endPos = character.Position;
      }
      
      float currPos = startPos;
      
      // speed must be above zero. Example: start 2, end 12 and speed 20 give 0.5 seconds; with
      // speed 0 and distinct positions the timer becomes infinite and the loop never ends.
      this.timer = Math.Abs(startPos - endPos) / speed;
      
      transform.SetParent(sourceVisual.Poi(Defs.Poi.Attack));
      transform.localPosition = Vector3.zero;
      transform.localScale = Vector3.one;
      
      while(this.timer > 0.0f)
      {
        currPos += speed * Time.deltaTime;
        Vector3 currentScale = this.scalingPart.localScale;
        // Length grows by speed per second and is always positive, so its direction on screen
        // follows the attack point's transform. The last frame can overshoot the distance by up to
        // one frame's step.
        currentScale.x = currPos - startPos;
        this.scalingPart.localScale = currentScale;
        
        this.timer -= Time.deltaTime;
        yield return 0;
      }
      
      this.isRunning = false;
    }
  }
}
