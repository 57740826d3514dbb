/*
 * Attaches a trail under its parent and sizes it. Awake grabs the child TrailRenderer and notes
 * the start time, and IsRunning stays true for half a second after that.
 */
using Lib.Vis;
using UnityEngine;

namespace App.Vis.Eff
{
  public class TrailEffect : BaseEffect
  {
    #region custom data

    public class CustomData
    {
      public float Size;
    }

    #endregion

    protected TrailRenderer trailRenderer;
    
    private bool running;
    
    private float startTime;
    
    public override void Init()
    {
      // Init needs a parent transform; without a TrailEnd object the widths keep the values they
      // already had.
      GameObject trailEnd = transform.parent.gameObject.FindDeep("TrailEnd");
      if(trailEnd) 
      {
        // Width is the XY distance between TrailEnd and its own parent, e.g. parent at (0,0) and
        // TrailEnd at (0.3,0.4) give 0.5.
        var TrailSize = (new Vector2(
          (trailEnd.transform.parent.position.x - trailEnd.transform.position.x), 
          (trailEnd.transform.parent.position.y - trailEnd.transform.position.y)
        )).magnitude;
        
        trailRenderer.startWidth = TrailSize;
        trailRenderer.endWidth = TrailSize;
      }
      
      Vector3 pos = Vector3.zero;
      pos.z = -2;

      gameObject.transform.localPosition = pos; 
      gameObject.transform.localEulerAngles = Vector3.zero;
    }

    protected override void Awake()
    {
      trailRenderer = this.GetComponentInChildren<TrailRenderer> ();
      running = true;
      startTime = Time.time;
    }
  
    public override bool IsRunning()
    {
      return (Time.time - this.startTime < 0.5f);
    }
  
    public override void Update()
    { 
    }

    private void SetAlpha(int segment)
    {
    }
  }
}
