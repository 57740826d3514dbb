/*
 * Drives the required SpriteRenderer from an index into Sprites, reapplied every Update and,
 * through ExecuteInEditMode, in the editor too.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[DisallowMultipleComponent]
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteSwapper : MonoBehaviour
{
    public float DefaultSpriteIndex;
    public float SpriteIndex;


    public Sprite[] Sprites;
    public int CurrentIndex = -1;

    SpriteRenderer cachedRenderer;

    public void RestoreOriginalSprite()
    {
        Reset();
    }

    public void Reset()
    {
        SpriteIndex = DefaultSpriteIndex;
    }

    public bool HasSprite(Sprite sprite)
    {
        return Array.Find(Sprites, x => x == sprite) != null;
    }

    /// <summary>
    /// An index outside the array is ignored and the previous sprite stays; a null entry hides the
    /// renderer. The float index is truncated, so 2.7 selects 2.
    /// </summary>
    void SetSprite(int index)
    {
        if (index >= 0 && index < Sprites.Length)
        {
            CurrentIndex = index;
            cachedRenderer.sprite = Sprites[index];
            cachedRenderer.enabled = cachedRenderer.sprite != null;
        }
    }

    void Awake()
    {
        cachedRenderer = gameObject.GetComponent<SpriteRenderer>();

        // SpriteIndex is reset to DefaultSpriteIndex before the first apply.
        Reset();
        SetSprite((int)SpriteIndex);
    }

    void Update()
    {
        SetSprite((int)SpriteIndex);
    }
}
