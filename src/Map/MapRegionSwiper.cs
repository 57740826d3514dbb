/*
 * Lets the player drag the current map region sideways with one finger, then either snaps it back
 * or slides it off to reveal a neighbouring region. Touch down records the start point, and each
 * move sets the region's x to the finger's world-space offset. That offset is clamped to the
 * region width, and to a short spring length at an end where the world map has no further region.
 * On release, or through Swipe, a coroutine animates the region, raises the swiped-away event when
 * the direction is non-zero, then raises the finish event. Init and OnRegionChanged must have
 * supplied the camera and region before touches arrive.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Map
{
	public class MapRegionSwiper : MonoBehaviour
	{
		/// <summary>
		/// May fire on every move once the finger is past the pixel threshold, not only once per
		/// drag.
		/// </summary>
		public Action OnStartSwipingAction;
	    public Action OnFinishSwipingAction;

		[SerializeField] private float edgeSpringLength;
		[SerializeField] private float swipeAwayDistance;

	    /// <summary>
	    /// Receives the region that was moved away and the swipe direction, -1 or 1.
	    /// </summary>
	    public Action<IMapRegionController, int> MapRegionSwipedAway;

		private IMapRegionController regionController;
		private WorldMap worldMap;
		private MapCam cam;

		private Vector2 startTouchScrPos;
		private Vector3 startTouchWPos;
		private Vector3 lastTouchScrPos;
		private Vector3 lastTouchWPos;
		/// <summary>
		/// -1 means no finger is tracked. Only a touch that begins while idle is followed, so extra
		/// fingers are ignored.
		/// </summary>
		private int touchId = -1;

		/// <summary>
		/// 1 when the finger is right of its start point and -1 when left. Reset to 0 after each
		/// swipe animation.
		/// </summary>
		private int swipeDirection;

		public bool Enabled { get; set; }

		[SerializeField] private int swipePixTreshold;
		private bool enabled;

		private void Awake()
		{
			Enabled = true;
		}

		public void Init(MapCam camera, WorldMap worldMap)
		{
			this.cam = camera;
			this.worldMap = worldMap;
		}

		public void OnRegionChanged(IMapRegionController controller, int league, int tier, bool lastTier)
		{
			this.regionController = controller;
		}

		public void OnTouchDown(int id, Vector2 position)
		{
			if (!Enabled)
			{
				return;
			}
			// A touch that starts over UI also clears any tracked touch.
			if (IsPointerOverUI(id))
			{
				IgnoreTouchDueToUIHovering();
				return;
			}
			if (touchId == -1)
			{
				startTouchScrPos = position;
				startTouchWPos = cam.Camera.ScreenToWorldPoint(startTouchScrPos);
				touchId = id;
			}
		}

		public void OnTouchUp(int id, Vector2 position)
		{
			if (!Enabled)
			{
				return;
			}
			if (touchId == id)
			{
				touchId = -1;
				int direction = 0;
				// Snaps back to x 0 unless the drag offset reaches swipeAwayDistance. For example,
				// with a distance of 2, releasing at x -2.5 after dragging left slides to the left
				// position and raises the event with -1, while releasing at x -1 returns to 0 and
				// raises nothing.
				Vector3 dstPos = GetDestinationPositionForMovedRegion(out direction, swipeAwayDistance);
				StartCoroutine(SwipeRegionToPosition(dstPos, direction, false));
			}
		}

		public void OnTouchMove(int id, Vector2 scrPos)
		{
			if (!Enabled)
			{
				return;
			}
			if (IsPointerOverUI(id))
			{
				return;
			}

			if (touchId == id)
			{
				lastTouchScrPos = scrPos;
				lastTouchWPos = ScreenToWorldPosition(lastTouchScrPos);

				swipeDirection = GetSwipeDirection(lastTouchScrPos, startTouchScrPos);

				SetNewPositionToRegion();
				// The clamp runs after the raw position is set, so the region never renders
				// outside its limits.
				regionController.Position = ApplyMoveRestrictions(regionController.Position, swipeDirection);

				if (OnStartSwipingAction != null)
				{
					// Compares squared lengths to avoid a square root. For example, a threshold of
					// 20 px triggers once the squared pixel movement exceeds 400.
					if ((scrPos - startTouchScrPos).sqrMagnitude > swipePixTreshold * swipePixTreshold)
					{
						OnStartSwipingAction();
					}
				}
			}
		}

		public void Swipe(int direction, bool instant)
		{
			swipeDirection = direction;
			int resultSignedDirection;
			// A minimum shift of 0 makes any offset qualify, so the region always heads to the
			// neighbour position for the given direction.
			Vector3 dstPos = GetDestinationPositionForMovedRegion(out resultSignedDirection, 0f);
			StartCoroutine(SwipeRegionToPosition(dstPos, resultSignedDirection, instant));
		}

		private static bool IsPointerOverUI(int id)
		{
			bool overUi = false;
			if (EventSystem.current != null)
			{
				overUi = EventSystem.current.IsPointerOverGameObject(id);
			}
			return overUi;
		}

		private void IgnoreTouchDueToUIHovering()
		{
			touchId = -1;
		}

		private IEnumerator MoveRegionToPosition(Vector3 dstPos, float totalTime)
		{
			Vector3 startPos = regionController.Position;
			Vector3 direction = dstPos - startPos;
			float startTime = Time.time;

			while(true)
			{
				// Linear interpolation. With 0.1 s total and 0.05 s elapsed the region sits
				// halfway. A total time of 0 finishes in the first iteration without yielding.
				float timeCoef = totalTime > 0.0f ? Math.Min(1.0f, (Time.time - startTime) / totalTime) : 1.0f;
				regionController.Position = startPos + direction * timeCoef;
				if (timeCoef == 1.0f)
				{
					break;
				}
				yield return 0;
			}
		}

		private IEnumerator SwipeRegionToPosition(Vector3 dstPos, int direction, bool instant)
		{
			// The events fire only after the movement has completed.
			yield return StartCoroutine(MoveRegionToPosition(dstPos, instant ? 0.0f : 0.1f));
			
			if (direction != 0 && MapRegionSwipedAway != null)
			{
				MapRegionSwipedAway(regionController, direction);
			}
			if (OnFinishSwipingAction != null)
			{
				OnFinishSwipingAction();
			}

		    swipeDirection = 0;
		}

		private Vector3 ScreenToWorldPosition(Vector2 scrPos)
		{
			return cam.Camera.ScreenToWorldPoint(scrPos);
		}

		private int GetSwipeDirection(Vector2 currentScrPos, Vector2 startScrPos)
		{
			return currentScrPos.x > startScrPos.x ? 1 : -1;
		}

		private void SetNewPositionToRegion()
		{
			// The x is replaced rather than incremented, so a drag 1.5 world units to the right
			// puts the region at x 1.5. The y and z values are kept.
			float deltaX = lastTouchWPos.x - startTouchWPos.x;
			Vector3 pos = regionController.Position;
			pos.x = deltaX;
			regionController.Position = pos;
		}

		private Vector3 ApplyMoveRestrictions(Vector3 position, int direction)
		{
			// The region first stays within plus or minus its own width. Then, at an end, it stays
			// within the spring length. For example, with width 10 and spring length 1, dragging
			// left to -3 with no next region gives -1, and z becomes 0 in that case.
			position.x = Math.Max(position.x, -regionController.Size.x);
			position.x = Math.Min(position.x, regionController.Size.x);

			if (direction == -1 && !worldMap.CanShowNextRegion())
			{
				if (position.x < -edgeSpringLength)
				{
					return new Vector3(-edgeSpringLength, position.y);
				}
			}
			else if (direction == 1 && !worldMap.CanShowPreviousRegion())
			{
				if (position.x > edgeSpringLength)
				{
					return new Vector3(edgeSpringLength, position.y);
				}
			}
			return position;
		}

		private Vector3 GetDestinationPositionForMovedRegion(out int direction, float minRegionShif)
		{
			Vector3 regionSize = regionController.Size;
			float regionOffset = Math.Abs(regionController.Position.x);
			// The offset is measured from x 0, the resting position.
			if (regionOffset >= minRegionShif)
			{
				direction = swipeDirection;
				if (direction == -1)
				{
					return WorldMapUtils.GetPositonOfRegionOnTheLeft(cam, regionController);

				}
				else
				{
					return WorldMapUtils.GetPositonOfRegionOnTheRight(cam, regionController);
				}
			}
			else
			{
				direction = 0;
				return Vector3.zero;
			}	
		}
	}
}
