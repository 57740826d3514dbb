/*
 * Builds and runs one parallax layer: a GameObject with a "Root" child that holds the layer's
 * content, plus a camera made from the GameCamera prefab and placed under the scene's "GameCamera"
 * object. Create wires both the container and the camera; when the component is loaded any other
 * way, Awake finds the container by its child name. ApplyOrder moves every descendant onto the
 * Unity layer named after the chosen OrderType and uses the enum value as the camera depth. The
 * blur methods add, remove, resize or read a BlurOptimized effect on that camera.
 */
using App.Vis;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Core;
using Lib.Vis;
using System.Collections.Generic;

namespace App.Vis
{

  public class ParallaxLayer : MonoBehaviourGod, IBlurable
  {
    public enum Alignment
    {
      None = 0,
      Top = 1,
      Bottom = 2,
    }

    /// <summary>
    /// Each value is also a camera depth, so Bg5 (-6) gets the lowest depth and Fg1 (2) the
    /// highest; each name must exist as a Unity layer, because ApplyOrder looks layers up by the
    /// enum's name.
    /// </summary>
    public enum OrderType
    {
      Bg0 = -1,
      Bg1 = -2,
      Bg2 = -3,
      Bg3 = -4,
      Bg4 = -5,
      Bg5 = -6,
      Fg0 = 1,
      Fg1 = 2,
    }

    public Alignment Align;
    public OrderType Order;
    public float Speed;
    public float ZoomSpeed = -1;

    public List<EnvObject> MicroParalaxObjects;

    public Camera Camera;

    private Transform container;

    public Transform Container { get { return container; } }

    public void ApplyOrder(OrderType order)
    {
      Order = order;

      // GetComponentsInChildren includes this object's own transform but skips inactive children,
      // so objects that are inactive at call time keep their old layer.
      foreach (var i in gameObject.GetComponentsInChildren<Transform>().ToList())
      {
        i.gameObject.layer = LayerMask.NameToLayer(order.ToString());
      }

      // For example, Bg2 gives depth -3.
      Camera.depth = (int)Order;
    }

    public Vector3 Position
    {
      get { return container.position; }
      set { container.position = value; }
    }

    public static ParallaxLayer Create(GameObject parent)
    {
      var go = new GameObject("ParallaxLayer");

      if (parent != null)
      {
        go.transform.SetParent(parent.transform);
      }

      // AddComponent runs Awake at once, before "Root" exists, so Awake finds nothing and the
      // container is assigned just below.
      var layer = go.AddComponent<ParallaxLayer>();

      var roots = new GameObject("Root");
      roots.transform.SetParent(go.transform);
      layer.container = roots.transform;

      var camPrefab = Resources.Load<GameObject>(Paths.EnvDir + "GameCamera");
      var camGo = Object.Instantiate<GameObject>(camPrefab);

      camGo.name = "Camera";

      // Destroy is deferred and only allowed in play mode; edit-mode calls need DestroyImmediate.
      if (Application.isPlaying)
      {
        Object.Destroy(camGo.GetComponent<CameraBorder>());
      }
      else
      {
        Object.DestroyImmediate(camGo.GetComponent<CameraBorder>());
      }

      layer.Camera = camGo.GetComponent<Camera>();
      // A GameObject named "GameCamera" must be in the scene.
      camGo.transform.SetParent(GameObject.Find("GameCamera").transform);

      return layer;
    }

  protected override void Awake()
    {
      base.Awake();

      // Container is found here unless Create sets it; Position throws until then.
      container = gameObject.transform.FindChild("Root");
    }

    public bool IsBlur()
    {
      return Camera != null && Camera.GetComponent<BlurOptimized>() != null;
    }

    public bool CanAddBlur()
    {
      return Camera != null;
    }

    public void AddBlur()
    {
      // An existing blur is left as it is, so these settings apply only when the effect is first
      // added; Camera must be set, which CanAddBlur checks.
      if (Camera.GetComponent<BlurOptimized>() == null)
      {
        var blur = Camera.gameObject.AddComponent<BlurOptimized>();
        blur.downsample = 0;
        blur.blurSize = 1.2f;
        blur.blurIterations = 2;
      }
    }

    public void RemoveBlur()
    {
      var blur = Camera.GetComponent<BlurOptimized>();
      if (blur != null)
      {
        if (Application.isPlaying)
        {
          Destroy(blur);
        }
        else
        {
          DestroyImmediate(blur);
        }
      }
    }

    public void SetBlurSize(float size)
    {
      var blur = Camera.GetComponent<BlurOptimized>();
      if (blur != null)
      {
        blur.blurSize = size;
      }
    }

    public float BlurSize()
    {
      var blur = Camera.GetComponent<BlurOptimized>();
      if (blur != null)
      {
        return blur.blurSize;
      }
      // -1 means there is no blur on the camera.
      return -1;
    }
  }
}
