/*
 * Plays a fade-out animation on Run and the matching fade-in on the first Stop, and reports itself
 * running until that fade-in has finished playing; a second Stop hands over to BaseEffect.Stop.
 */
using UnityEngine;

namespace App.Vis.Eff
{
  public class FadeEffect : ComplexEffect
  {
    /// <summary>
    /// -1 switches off the automatic fade-in; any other value is seconds after Run, e.g. 2 with Run
    /// at time 10 starts the fade-in once Time.time passes 12.
    /// </summary>
    public float FadeInAfter = -1f;

    private enum State
    {
      FadeOut,
      FadeIn
    }

    private bool finished;
    private bool stopCalled;
    private Animation anim;
    private State state;
    private float startTime;
    
    protected override void Awake()
    {
      base.Awake();
      anim = GetComponent<Animation>();
    }

    public override void Run()
    {
      base.Run();
      anim.Play("OverlayFadeOut");
      state = State.FadeOut;
      startTime = Time.time;
    }

    public override void Update()
    {
      base.Update();
      if(!finished)
      {
        finished = !anim.isPlaying && state == State.FadeIn;
        if(FadeInAfter != -1f && Time.time > startTime + FadeInAfter)
        {
          Stop();
          FadeInAfter = -1f;
        }
      }
    }
    
    public override bool Stop()
    {
      if(!stopCalled)
      {
        anim.Play("OverlayFadeIn");
        state = State.FadeIn;
        stopCalled = true;
      }
      else
      {
        base.Stop();
      }
      
      return true;
    }
    
    public override bool IsRunning()
    {
      return !finished;
    }
  }
}
