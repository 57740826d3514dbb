/*
 * Keeps an object tied to the main camera's view. KeepPosition puts it back at screen point pos
 * every frame, and InCenterOfScreen keeps it at the viewport centre with its own z. KeepScale
 * scales it by the current orthographic size over a reference size. Awake needs Camera.main to
 * exist.
 */
using UnityEngine;

namespace App.Vis
{
  public class ScreenPosition : Core.MonoBehaviourGod
  {
    public bool KeepPosition;
    public bool KeepScale;
    public bool InCenterOfScreen;

    private Camera cam;
    private Vector2 pos;
    private float originalCamHeight;

    protected override void Awake()
    {
      cam = Camera.main;
      originalCamHeight = cam.orthographicSize;
    }
  
    public ScreenPosition SetPosition(Vector2 pos)
    {
      this.pos = pos;
      // The camera's orthographic size at this moment becomes the reference for KeepScale; until
      // SetPosition is called, the size seen at Awake is the reference.
      originalCamHeight = cam.orthographicSize;
      return this;
    }

    public ScreenPosition SetToCenterOfScreen()
    {
      // Viewport (0.5, 0.5) is the middle of the view, whatever the resolution.
      pos = cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0f));
      transform.position = new Vector3(pos.x, pos.y, transform.position.z);
      return this;
    }

    void Update()
    {
      if(KeepPosition)
      {
        // pos is in screen pixels, so the object follows that screen spot while the camera moves.
        transform.position = cam.ScreenToWorldPoint(pos);
      }

      if(InCenterOfScreen)
      {
        SetToCenterOfScreen();
      }

      if (KeepScale)
      {
        var newScale = transform.localScale;
        // Sign keeps any mirroring but drops the old size. For example, a reference of 5 and a
        // current size of 10 give (±2, ±2, 2). An axis scaled to 0 stays 0, because Sign(0) is 0.
        newScale = new Vector3(System.Math.Sign(newScale.x), System.Math.Sign(newScale.y), 1) * cam.orthographicSize / originalCamHeight;
        transform.localScale = newScale;
      }
    }
  }

}
