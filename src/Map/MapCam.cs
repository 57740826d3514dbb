/*
 * Centers the camera on a rectangle in x and y, keeping its z, and sets the orthographic size so
 * the rectangle's width exactly fills the view.
 */
using UnityEngine;

namespace Map
{
    public class MapCam : MonoBehaviour
    {
        public Camera Camera;

        public void AllignWith(Vector2 center, Vector2 size)
        {
            Vector3 pos = transform.position;
            pos.x = center.x;
            pos.y = center.y;
            transform.position = pos;

			// The orthographic size is half the view height, so the view width is 2 * size *
			// aspect. For example, a width of 20 at aspect 2 gives a size of 5.
			Camera.orthographicSize = size.x / (2 * Camera.aspect);
        }

    }
}
