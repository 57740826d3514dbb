/*
 * Drag-scrolls a ScrollObject inside the bounds of this object's BoxCollider2D. Mouse down records
 * the pointer and content positions, and while the button is held Update moves the content by the
 * pointer's travel in world space. A release within half a second starts inertia, which keeps the
 * content moving and decays each frame. Every move goes through ClampPosition, which applies only
 * the axes enabled by ScrollInX and ScrollInY.
 */
using UnityEngine;

namespace App.Ui
{
  public class ScrollComponent : MonoBehaviour
  {
    [SerializeField]
    private ScrollObject scrollObject;
    [SerializeField]
    private GameObject testSpriteRes;

    // Direction of scroll.
    public bool ScrollInX;
    public bool ScrollInY;

    // Is used scroll inertia or not.
    [Tooltip("Allow scrolling inertia")]
    public bool Inertia;
    // Duration of scrolling inertia in seconds.
    [Tooltip("Duration in seconds")]
    public float InertiaDuration;
    // InertiaSpeed multiplicator.
    [Tooltip("Speed multiplicator")]
    [Range(1f, 5f)]
    public float InertiaSpeed;
    // Speed = actual speed * DecelerationRate;
    [Tooltip("Actual speed * DecelerationRate")]
    [Range(0f, 1f)]
    public float DecelerationRate;
    
    /// <summary>
    /// The visible scroll area. Its world bounds are the limits ClampPosition enforces, and its
    /// collider is what lets Unity send the OnMouse events.
    /// </summary>
    private BoxCollider2D scrollBorder;
    
    private Vector3 inputStartPos;
    private Vector3 scrollObjectStartPos;
    private float inputStartTime;
    private bool touchStarted;
    
    /// <summary>
    /// World-space drag vector of a quick swipe, reused as the per-second inertia velocity and
    /// reduced every frame.
    /// </summary>
    private Vector3 inertiaDeltaPos;
    private float inertialStartTime;
    
    private bool swiped;
    private float swipeTime;

    private void Awake()
    {
      scrollBorder = GetComponent<BoxCollider2D>();
    }

    private void Start()
    {
      // Fills the content with 20 copies of testSpriteRes when the object starts.
      Init(testSpriteRes, 20);
    }

    public void Init(GameObject item, int count)
    {
      for (int i = 0; i < count; i++)
      {
        scrollObject.AddItem(Instantiate(item));
      }
    }

    private void OnMouseDown()
    {
      touchStarted = true;
      inputStartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      scrollObjectStartPos = scrollObject.transform.position;

      inputStartTime = Time.time;
    }

    private void OnMouseUp()
    {
      touchStarted = false;
      
      // A press shorter than 0.5 s counts as a swipe. For example, 0.2 s gives Update a speed
      // factor of InertiaSpeed * (5 - 2); a press of 0.5 s or longer gets no inertia.
      swipeTime = Time.time - inputStartTime;
      
      if (Inertia && swipeTime < 0.5f)
      {
        inertiaDeltaPos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - inputStartPos;
        scrollObjectStartPos = scrollObject.transform.position;
        inertialStartTime = Time.time;
      }
      else
      {
        scrollObjectStartPos = scrollObject.transform.position;
        inertiaDeltaPos = Vector3.zero;
      }
    }

    private void Update()
    {
      if (touchStarted)
      {
        Vector3 pointerDelta = Camera.main.ScreenToWorldPoint(Input.mousePosition) - inputStartPos;
        Vector3 newPos = scrollObjectStartPos + pointerDelta;
        
        ClampPosition(newPos);
      }
      else if (Inertia && inertialStartTime + InertiaDuration > Time.time)
      {
        // Example: drag vector (2, 0), swipeTime 0.2 and InertiaSpeed 2 give 12 units per second
        // along x at first. With DecelerationRate 0.9 this falls to about 4.2 after 10 frames,
        // because the decay runs once per frame. Inertia stops after InertiaDuration seconds.
        scrollObjectStartPos += inertiaDeltaPos * Time.deltaTime * (InertiaSpeed * (5f - swipeTime*10f));
        
        ClampPosition(scrollObjectStartPos);

        inertiaDeltaPos *= DecelerationRate;
      }
    }
    
    /// <summary>
    /// Per axis, a border larger than the content keeps the content's edges inside the border, and
    /// a border smaller than the content keeps the border inside the content so no gap shows. Each
    /// edge is the centre plus or minus half the collider size, plus the collider offset.
    /// </summary>
    private void ClampPosition(Vector3 newPos)
    {
      float clampedX = newPos.x;
      float clampedY = newPos.y;
      
      float objWidth = scrollObject.ObjectSize.size.x / 2f;
      float objXOffset = scrollObject.ObjectSize.offset.x;
      
      float objectHeight = scrollObject.ObjectSize.size.y / 2f;
      float objYOffset = scrollObject.ObjectSize.offset.y;
      
      // Scrolling in X direction.
      if (scrollBorder.bounds.size.x >= scrollObject.ObjectSize.size.x)
      {
        if (scrollBorder.bounds.min.x > newPos.x - objWidth + objXOffset)
        {
          clampedX = scrollBorder.bounds.min.x + objWidth - objXOffset;
        }
        else if (scrollBorder.bounds.max.x < newPos.x + objWidth + objXOffset)
        {
          clampedX = scrollBorder.bounds.max.x - objWidth - objXOffset;
        }
      }
      else
      {
        // Example: border x from -5 to 5, content width 20, offset 0. At x = -6 the right edge is
        // 4, which lies inside the border, so x is clamped to 5 - 10 = -5.
        if (scrollBorder.bounds.min.x < newPos.x - objWidth + objXOffset)
        {
          clampedX = scrollBorder.bounds.min.x + objWidth - objXOffset;
        }
        else if (scrollBorder.bounds.max.x > newPos.x + objWidth + objXOffset)
        {
          clampedX = scrollBorder.bounds.max.x - objWidth - objXOffset;
        }
      }
  
      // Scrolling in Y direction.
      if (scrollBorder.bounds.size.y >= scrollObject.ObjectSize.size.y)
      {
        if (scrollBorder.bounds.min.y > newPos.y - objectHeight + objYOffset)
        {
          clampedY = scrollBorder.bounds.min.y + objectHeight - objYOffset;
        }
        else if (scrollBorder.bounds.max.y < newPos.y + objectHeight + objYOffset)
        {
          clampedY = scrollBorder.bounds.max.y - objectHeight - objYOffset;
        }
      }
      else
      {
        if (scrollBorder.bounds.min.y < newPos.y - objectHeight + objYOffset)
        {
          clampedY = scrollBorder.bounds.min.y + objectHeight - objYOffset;
        }
        else if (scrollBorder.bounds.max.y > newPos.y + objectHeight + objYOffset)
        {
          clampedY = scrollBorder.bounds.max.y - objectHeight - objYOffset;
        }
      }
      
      // Disabled axes keep the current position, and z is always set to 0.
      Vector3 clampedPos = new Vector3(ScrollInX ? clampedX : scrollObject.transform.position.x, 
        ScrollInY ? clampedY : scrollObject.transform.position.y, 0f);
      scrollObject.transform.position = clampedPos;
    }
    
    private void DefaultScrollPosition()
    {
      Vector3 pos = new Vector3(ScrollInX ? scrollBorder.bounds.min.x + scrollObject.ObjectSize.size.x / 2f : scrollObject.transform.position.x, 
        ScrollInY ? scrollBorder.bounds.min.y + scrollObject.ObjectSize.size.y / 2f : scrollObject.transform.position.y, 
        0f);
      scrollObject.transform.position = pos;
    }
  }
}
