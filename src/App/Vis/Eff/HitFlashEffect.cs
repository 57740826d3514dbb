/*
 * Tints every sprite of a Visual red for a tenth of a second, with no GameObject of its own. Run
 * sets the colour and the end time, and IsRunning compares that end time against the clock. Stop
 * restores each sprite from the Visual's stored original colours by index.
 */
using UnityEngine;

namespace App.Vis.Eff
{
  public class HitFlashEffect : IEffect
  {
    private const float FlashDuration = 0.1f;

    private float endAtTime;
    
    private Visual visual;
    
    public HitFlashEffect(Visual visual)
    {
      this.visual = visual;
    }

    #region overrides

    public IEffectManager EffectManager { get; set; }

    public string Name { get { return "HitFlashEffect"; } }

    public string Id { get; set; }

    public GameObject Owner { get; set; }

    public bool IsRunning()
    {
      return endAtTime > Time.time;
    }
    
    public void Update()
    {
      
    }

    public void Run()
    {
      endAtTime = Time.time + FlashDuration;
      
      for(int i=0; i<visual.CommonReset.Sprites.Count; ++i)
      {
        visual.CommonReset.Sprites[i].color = Color.red;
      }
    }
    
    public bool Stop()
    {
      for(int i=0; i<visual.CommonReset.Sprites.Count; ++i)
      {
        // OriginalSpriteColors must line up one to one with Sprites, because both are read with
        // the same index.
        visual.CommonReset.Sprites[i].color = visual.CommonReset.OriginalSpriteColors[i];
      }
      return true; // Let the effect manager to take care of destroying
    }

    public GameObject Go()
    {
      return null;
    }
    #endregion
  }
  
}
