using UnityEngine;

namespace App.Vis.Eff
{
  public class ParticleEffect : BaseEffect
  {
    protected ParticleSystem particle;

    protected override void Awake()
    {
      this.particle = this.GetComponentInChildren<ParticleSystem>();
    }

    public override bool IsRunning()
    {
      // After Stop() was called, all particles will be killed and no new will be created
      return this.particle.isPlaying;
    }
    
    public override void Update()
    {
      base.Update();
      
      // Here wait until all particles are dead
      if(this.particle.isStopped && this.particle.particleCount == 0)
      {
        Destroy();
      }
    }

    /// <summary>
    /// The particles will fly no more, but still live. They'll be destroyed after the end of lifetime
    /// </summary>
    public override bool Stop()
    {
      this.particle.Stop();
      return true;
    }
  }
}
