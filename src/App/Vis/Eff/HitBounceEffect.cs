/*
 * Moves the owner Visual's sprites along editor curves for scale and local position after a hit,
 * for as long as the longest curve lasts. Run records the end time and the sprites' starting
 * transforms. Each Update recaptures the current transforms and queues a frame callback that
 * writes them back. It then applies the curve values on top of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.Vis.Eff
{
  /// <summary>
  /// Changes the scale of visual's sprites on attack and restore it back after some time
  /// </summary>
  public class HitBounceEffect : ComplexEffect
  {
    #region editor properties


    public AnimationCurve CurveX;

    
    public AnimationCurve CurveY;


    public AnimationCurve PosCurveX;

    

    public AnimationCurve PosCurveY;


    public bool UseScaleCurve;


    public bool UsePosCurve;


    #endregion

    private float endAtTime;
    private float startTime;
    private Visual visual;
    private bool started;
    private List<Vector3> origSpritesPos;
    private List<Vector3> origSpritesScale;

    #region overrides

    public override bool IsRunning()
    {
      return endAtTime > Time.time;
    }

    public override void Run()
    {
      this.started = true;
      this.visual = Owner.GetComponent<Visual>();
      // Every curve needs at least one key, because the last key is read directly. Example: last
      // keys at 0.2, 0.3, 0.25 and 0.1 give maxTime 0.3, so IsRunning stays true for 0.3 seconds
      // even when only the position curves are in use.
      float maxTime = Mathf.Max(
        Mathf.Max(CurveX.keys[CurveX.length - 1].time, CurveY.keys[CurveY.length - 1].time),
        Mathf.Max(PosCurveX.keys[PosCurveX.length - 1].time, PosCurveY.keys[PosCurveY.length - 1].time)
      );

      this.endAtTime = Time.time + maxTime;
      this.startTime = Time.time;
      // Both lists are filled once here and later indexed in step with Sprites, so the sprite list
      // must not grow while the effect runs.
      this.origSpritesPos = new List<Vector3>(this.visual.CommonReset.Sprites.Count);
      this.origSpritesScale = new List<Vector3>(this.visual.CommonReset.Sprites.Count);
      this.visual.CommonReset.Sprites.ForEach(x =>
      {
        origSpritesPos.Add(x.transform.localPosition);
        origSpritesScale.Add(x.transform.localScale);
      });
    }
    
    public override bool Stop()
    {
      base.Stop();
      return true;
    }
    
    public override void Update()
    {
      if(this.started)
      {
        float timeDiff = Time.time - this.startTime;
        for(int i=0; i<visual.CommonReset.Sprites.Count; ++i)
        {
          this.origSpritesPos[i] = visual.CommonReset.Sprites[i].transform.localPosition;
          this.origSpritesScale[i] = visual.CommonReset.Sprites[i].transform.localScale;
        }

        // Without rollback sprites will change their scale and will be moved in battle, which is not cool
        Root.Instance.FrameUpdater.Schedule(() =>
        {
          for(int i = 0; i < this.visual.CommonReset.Sprites.Count; ++i)
          {
            this.visual.CommonReset.Sprites[i].transform.localPosition = this.origSpritesPos[i];
            this.visual.CommonReset.Sprites[i].transform.localScale = this.origSpritesScale[i];
          }
        });
        
        for(int i=0; i<visual.CommonReset.Sprites.Count; ++i)
        {
          if(this.UseScaleCurve)
          {
            Vector3 s = visual.CommonReset.Sprites[i].transform.localScale;
            s.x = CurveX.Evaluate(timeDiff);
            s.y = CurveY.Evaluate(timeDiff);
            visual.CommonReset.Sprites[i].transform.localScale = s;
          }

          if(this.UsePosCurve)
          {
            Vector3 s = visual.CommonReset.Sprites[i].transform.localPosition;
            // Offsets are added to the position captured earlier in this same Update, so the
            // position curves describe displacement, while the scale curves set absolute x and y
            // scale values.
            s.x = this.origSpritesPos[i].x + PosCurveX.Evaluate(timeDiff);
            s.y = this.origSpritesPos[i].y + PosCurveY.Evaluate(timeDiff);
            visual.CommonReset.Sprites[i].transform.localPosition = s;
          }
        }
      }
    }

    #endregion
  }
}
