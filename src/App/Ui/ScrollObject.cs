/*
 * Lays child sprites out in a row or column and keeps its BoxCollider2D sized to span them;
 * ScrollComponent reads that collider as the content's size and offset. The collider is disabled
 * in Awake, so it only records the size. AddItem places each item at a running local position and
 * then recalculates the collider.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.Ui
{
  [RequireComponent(typeof(BoxCollider2D))]
  public class ScrollObject : MonoBehaviour
  {
    public BoxCollider2D ObjectSize { get; private set; }
    
    public enum ScrollObjType
    {
      SOT_HORIZONTAL,
      SOT_VERTICAL
    }
    
    public ScrollObjType Type;
    
    public float HorizontalMargin;
    public float VerticalMargin;
    
    public float Spacing;

    /// <summary>
    /// Local position for the next item. It starts at the margins and moves along the layout axis
    /// by each item's scaled sprite size plus Spacing.
    /// </summary>
    private Vector3 lastItemPosition;
    private List<SpriteRenderer> sprites;

    private void Awake()
    {
      sprites = new List<SpriteRenderer>();
      
      ObjectSize = GetComponent<BoxCollider2D>();
      ObjectSize.enabled = false;
      lastItemPosition = new Vector3(HorizontalMargin, VerticalMargin, 0f);
    }

    public void AddItem(GameObject item)
    {
      // Each item needs a SpriteRenderer with a sprite, because the sprite's bounds set both the
      // advance and the collider size.
      var spriteRenderer = item.GetComponent<SpriteRenderer>();
      
      item.transform.SetParent(transform);
      item.transform.localPosition = lastItemPosition;
      
      if(Type == ScrollObjType.SOT_HORIZONTAL) 
      {
        lastItemPosition.x += Spacing + spriteRenderer.sprite.bounds.size.x * item.transform.localScale.x;
      }
      else
      {
        lastItemPosition.y += Spacing + spriteRenderer.sprite.bounds.size.y * item.transform.localScale.y;
      }
      
      sprites.Add(spriteRenderer);
      CalculateBoxCollider();
    }
    
    public void RemoveItem(GameObject item)
    {
      var spriteRenderer = item.GetComponent<SpriteRenderer>();
      sprites.Remove(spriteRenderer);
      
      Destroy(item);
      CalculateBoxCollider();
    }

    /// <summary>
    /// Example, horizontal, margins 1 and 0.5, Spacing 0.2, two sprites 2 wide and 1 high at scale
    /// 1: size x = 2 + (2 + 0.2) + 2 = 6.2. Size y = 1 + 1 = 2, because only the first sprite
    /// counts across the layout axis. Offset x = 3.1 - 1 = 2.1.
    /// </summary>
    private void CalculateBoxCollider()
    {
      Vector2 size = Vector2.zero;
      
      size.x = 2f * HorizontalMargin;
      size.y = 2f * VerticalMargin;
      
      for (int i = 0; i < sprites.Count; i++)
      {
        if (Type == ScrollObjType.SOT_HORIZONTAL)
        {
          size.x += sprites[i].sprite.bounds.size.x * sprites[i].transform.localScale.x 
            + (i < sprites.Count - 1 ? Spacing : 0f);
          
          if (i == 0)
          {
            size.y += sprites[i].sprite.bounds.size.y * sprites[i].transform.localScale.y;
          }
        }
        else
        {
          if (i == 0)
          {
            size.x += sprites[i].sprite.bounds.size.x * sprites[i].transform.localScale.x;
          }
          size.y += sprites[i].sprite.bounds.size.y * sprites[i].transform.localScale.y 
            + (i < sprites.Count - 1 ? Spacing : 0f);
        }
      }

      ObjectSize.size = size;
      
      Vector2 offset = Vector2.zero;
      if (sprites.Count > 0)
      {
        if (Type == ScrollObjType.SOT_HORIZONTAL)
        {
          offset.x = size.x * 0.5f - sprites[0].sprite.bounds.size.x * 0.5f * sprites[0].transform.localScale.x;
        }
        else
        {
          offset.y = size.y * 0.5f - sprites[0].sprite.bounds.size.y * 0.5f * sprites[0].transform.localScale.y;
        }
      }
      ObjectSize.offset = offset;
    }
  }
}
