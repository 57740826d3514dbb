/*
 * Swaps the owner Visual for a morph object for as long as the effect lives. Run hides the
 * visual's sprites, rescales it and shows the morph after TargetMorphDelay. Update keeps the morph
 * on the visual's position, and Stop destroys the morph and restores the sprites and the original
 * scale. IsRunning is always true, so only Stop ends it.
 */
using UnityEngine;
using Lib.Vis;

namespace App.Vis.Eff
{
  public class TransformEffect : BaseEffect
  {
    public GameObject TargetMorphPrefab;
    public float VisualScale;
    public float TargetMorphDelay;
    
    private Visual visual;
    private GameObject targetMorphGo;
    private Vector3 visualOriginalScale;
    
    protected override void Awake()
    {
      base.Awake();
    }

    public override bool IsRunning()
    {
      return true;
    }
    
    public override void Update()
    {
      base.Update();
      
      if(this.targetMorphGo != null && this.visual != null)
      {
        this.targetMorphGo.transform.position = new Vector3(this.visual.Position, this.visual.PositionY);
      }
    }

    public override void Run()
    {
      this.visual = Owner.GetComponent<Visual>();
      
      Vector3 pos = new Vector3(this.visual.Position, this.visual.PositionY);
      
      this.targetMorphGo = Root.Instance.Res.Instantiate(this.TargetMorphPrefab, true);
      this.targetMorphGo.transform.position = pos;
      Vector3 scale = this.targetMorphGo.transform.localScale;
      // The morph copies the visual's x scale, keeping its facing sign, before the visual's scale
      // is overwritten below; swapping these steps would lose that sign.
      scale.x = this.visual.transform.localScale.x;
      this.targetMorphGo.transform.localScale = scale;
      this.targetMorphGo.SetActive(false);
      
      Utils.SetSortingOrderOffsetAbove(this.visual.gameObject, this.targetMorphGo);
      this.visual.gameObject.SetSpriteRenderers(false);
      // The scale is saved before it is replaced, since Stop writes it back.
      this.visualOriginalScale = this.visual.gameObject.transform.localScale;
      this.visual.gameObject.transform.localScale = new Vector3(this.VisualScale, this.VisualScale, 1.0f);

      base.Invoke("ShowTransformedObject", this.TargetMorphDelay);
      
      base.Run();
    }

    private void ShowTransformedObject()
    {
      this.targetMorphGo.SetActive(true);
    }

    public override bool Stop()
    {
      Object.Destroy(this.targetMorphGo);
      this.visual.gameObject.SetSpriteRenderers(true);
      this.visual.gameObject.transform.localScale = this.visualOriginalScale;

      base.Stop();
      return true;
    }
  }
}
