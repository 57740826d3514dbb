/*
 * Render draws Go through Cam into a texture and shows the result on SpriteRen as a centre-pivot
 * sprite at 100 pixels per unit; it does nothing while Go or Cam is null.
 */
using UnityEngine;

namespace App.Vis
{
  public class Ren2Tex : Core.MonoBehaviourGod
  {
    public GameObject Go;
    public Camera Cam;
    public SpriteRenderer SpriteRen;

    public void Render()
    {
      if (Go != null && Cam != null)
      {
        var t = Lib.Vis.Utils.RenderToTexture(Go, Cam);
        var s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), 100);
        SpriteRen.sprite = s;
      }
    }
  }
}
