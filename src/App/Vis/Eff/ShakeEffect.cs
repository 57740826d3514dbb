using Lib.Vis;
using UnityEngine;

namespace App.Vis.Eff
{
  public class ShakeEffect : ComplexEffect
  {
    /// <summary>
    /// Horizontal - only horizontal shakes
    /// Vertical - only vertical shakes
    /// Circle - shakes in all directions
    /// </summary>
    public enum DirectionType
    {
      Horizontal,
      Vertical,
      Circle
    }
    
    //! Shake direction
    public DirectionType Direction;
    
    //! Power of shake
    public float ShakeAmount;
    
    //! How high power of shake will be decreasing with time
    public float DecreaseFactor;

    //! Battle Camera
    private BattleCam cam;
    //! Generic camera
    private Camera camGeneric;

    //! Camera position
    private Vector3 cameraPos;
    
    //! Current power of shake
    private static float shake = 0.0f;
    
    //! Is this instance the first one running and moving the camera
    private bool initiator;

    /// <summary>
    /// Counts shakes that have started and not yet stopped; only the instance started while the
    /// count was zero moves the camera.
    /// </summary>
    private static int instanceCount;
    
    /// <summary>
    /// Left empty so that the base Awake does not run for this effect.
    /// </summary>
    protected override void Awake()
    {
    }

    public override void Run()
    {
      base.Run();
      BattleEnv env = FindObjectOfType<BattleEnv>();
      // If this effect is running in BattleEnv
      if(env != null)
      {
        camGeneric = null;
        cam = env.BattleCamera;
      }
      else
      {
        // If this effect is running out of battle, we use camera's original position
        
        cam = null;
        camGeneric = Camera.main;
      }
      
      Shake(ShakeAmount);
    }

    public void Shake(float amount)
    {
      initiator = instanceCount == 0;
      ++instanceCount;

      // The rest position is captured only when no shake is in progress, so a shake started
      // partway through another one does not record a displaced camera as home.
      if(shake <= 0.0f)
      {
        this.cameraPos = (cam != null) ? cam.Position : camGeneric.transform.position;
      }

      shake = amount;
    }

    public override bool Stop()
    {
      base.Stop();
      if(initiator && shake > 0.0f)
      {
        // The instance moving the camera is stopping - end the shake and put the camera back
        shake = 0;

        if(cam != null)
        {
          cam.SetPosition(cameraPos, false);
        }
        else
        {
          camGeneric.transform.position = cameraPos;
        }
      }
      --instanceCount;
      return true;
    }
    
    
    public override void Update()
    {
      if(initiator && shake > 0.0f)
      {
        // Calculate new camera position and move camera
        Vector2 offset = Vector2.zero;

        // A random unit-sphere point reduced to x and y, so its length is at most 1 before
        // scaling.
        offset = Random.onUnitSphere;

        if(Direction == DirectionType.Horizontal)
        {
          offset.y = 0;
        }
        else if(Direction == DirectionType.Vertical)
        {
          offset.x = 0;
        }

        offset *= shake;

        Vector3 pos = cameraPos + new Vector3(offset.x, offset.y);
        
        if(cam != null)
        {
          cam.SetPosition(pos, false);
        }
        else
        {
          camGeneric.transform.position = pos;
        }
        
        // DecreaseFactor must be below 1 for the shake to die out; a value of 1 or more keeps it
        // going for ever.
        shake *= DecreaseFactor;

        // Power of shake can't be 0 and will be skipped 
        if(shake <= 0.05f)
        {
          // Reset shake and camera position - shake is over
          shake = 0;

          if(cam != null)
          {
            cam.SetPosition(cameraPos, false);
          }
          else
          {
            camGeneric.transform.position = cameraPos;
          }
        }
      }
    }

    /// <summary>
    /// Returns whether a shake is in progress
    /// </summary>
    public override bool IsRunning()
    {
      return shake > 0.0f;
    }
  }
}
