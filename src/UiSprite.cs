/*
 * Hosts a Visual object inside a UI panel. InsertSprite clears the previous sprite, moves the
 * object onto the given layer and sorting order, parents it here, scales it to canvas units,
 * shrinks it to fit the panel height, and offsets it by the pivot. A click plays a sound and
 * either hands the event to OnSpriteClick or, when no handler is set, triggers an attack from the
 * idle state. Clear also drops the click handler, so any handler set before InsertSprite is lost.
 */
using System;
using System.Collections.Generic;
using App.Vis;
using UnityEngine;

public class UiSprite : MonoBehaviour
{
    #region Members

    public float ScaleFactor = 1.0f;

    public Action<UiSprite> OnSpriteClick;

    /// <summary>
    /// Subtracted from the panel's height before the sprite is fitted to it.
    /// </summary>
    public float PanelHeightOffset = 20;
    #endregion

    #region Properties

    public Animator SpriteAnimator { get; private set; }

    public GameObject SpriteObj { get; private set; }

    #endregion

    #region Public

    public void InsertSprite(GameObject unitObj, bool destroyVisual = true, int order = 60, string uiMaskName = "UI", Vector2 unitPivot = new Vector2())
    {
        Clear(destroyVisual);

        Visual unitVis = unitObj.GetComponent<Visual>();
        SpriteObj = unitObj;
        SpriteAnimator = SpriteObj.GetComponent<Animator>();

        // Update sprite layers
        int newLayer = LayerMask.NameToLayer(uiMaskName);
        // Layers and sorting change only when the object is not already on the target layer, so a
        // sprite reinserted on the same layer keeps its sorting order.
        if (SpriteObj.layer != newLayer)
        {
            Layers.SetLayer(SpriteObj, newLayer);
            Layers.SetSortingLayer(SpriteObj, "UI", order);
            GameObject shadowGo = unitVis.ShadowGo;
            if (shadowGo != null)
            {
#pragma warning disable 618
                KeyValuePair<int, int> shadowOrderLimits = Lib.Vis.Utils.SortingOrderOffsetLimits(SpriteObj,
                    new Lib.Vis.Utils.OrderFilter {UseBottomFilter = true, BottomFilterValue = -20000});
#pragma warning restore 618
                Layers.SetSortingOrder(shadowGo, shadowOrderLimits.Key - 1);
            }
        }

        // Actually set it
        SpriteObj.transform.SetParent(transform);
        // And correctly place it
        ScaleObject();
        // The pivot is a fraction of the Box(false) size: a pivot x of 0.5 with a box 2 wide moves
        // the sprite 1 unit left.
        SpriteObj.transform.localPosition = Vector3.zero - new Vector3((unitPivot.x * unitVis.Box(false).Size.x), unitPivot.y * unitVis.Box(false).Size.y);
    }

    public void SetSortingOrder(int order)
    {
        // Change layer order
        Layers.SetSortingOrderOffset(SpriteObj, order);
    }

    public void Clear(bool destroyVisual = true)
    {
        if (SpriteObj != null)
        {
            SpriteAnimator = null;
            if (destroyVisual)
            {
                Destroy(SpriteObj);
            }
            SpriteObj = null;
        }

        // Remove callbacks also
        OnSpriteClick = null;
    }

    public void OnClick()
    {
        // Play click sound
        App.Root.Instance.Sound.PlaySfx("ButtonClick");

        if (OnSpriteClick != null)
        {
            OnSpriteClick(this);
        }
        else if (SpriteAnimator != null && SpriteAnimator.GetCurrentAnimatorStateInfo(0).IsName(Defs.Triggers.Idle))
        {
            // Array.Find returns null when no clip name contains "attack", and then nothing is
            // played.
            AnimationClip clip = Array.Find(SpriteAnimator.runtimeAnimatorController.animationClips, x => x.name.ToLower().Contains("attack"));
            if (clip != null && !clip.name.Equals("Unit-Attack"))
            {
                SpriteAnimator.SetTrigger(Defs.Triggers.Attack);
            }
        }
    }

    #endregion

    #region Private

    private void ScaleObject()
    {
        Canvas sceneCanvas = App.Root.Instance.UiManager.Env.SceneCanvas.Canvas;
        RectTransform canvasRect = sceneCanvas.GetComponent<RectTransform>();
        // Screen height over view height gives pixels per world unit, and canvas height over
        // screen height converts pixels to canvas units. With orthographic size 5 and a canvas
        // 1920 high, the result is 1920 / 10 = 192.
        float scaleFactor = Screen.height / (sceneCanvas.worldCamera.orthographicSize * 2.0f) * (canvasRect.rect.height / Screen.height) * ScaleFactor;

        SpriteObj.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
        FitSpriteToPanel();
    }

    private void FitSpriteToPanel()
    {
        // Toggling the panel and forcing a canvas update makes its rect current before it is
        // measured.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        Canvas.ForceUpdateCanvases();

        var rt = gameObject.GetComponent<RectTransform>();
        float maskHeight = rt.rect.height;
        float maskWidth = rt.rect.width;
        

        if (maskHeight > 0)
        {
            maskHeight -= PanelHeightOffset;

            Visual v = SpriteObj.GetComponent<Visual>();
            float spriteH = v.Box(true).Size.y;
            float spriteW = v.Box(true).Size.x;

            if (rt.pivot.y > 0.0f)
            {
                // When the pivot is above the bottom edge, the sprite height is inflated by that
                // fraction; a pivot of 0.5 turns a height of 100 into 150.
                spriteH += spriteH * rt.pivot.y;
            }

            // Sprites are only scaled down, never up: a sprite 150 high in a panel 100 high after
            // the offset is scaled by 2/3.
            if (spriteH > maskHeight)
            {
                float newRatio = maskHeight / spriteH;
                Vector3 scale = SpriteObj.transform.localScale * newRatio;

                SpriteObj.transform.localScale = scale;
            }
        }
    }

    #endregion
}
