using UnityEngine;

namespace Lib.Vis
{
    /// <summary>
    /// Axis aligned rectangle given by its center and size
    /// </summary>
    public struct Rectangle2
    {
        public Vector2 Center;
        public Vector2 Size;

        public Rectangle2(Vector2 center, Vector2 size)
        {
            Center = center;
            Size = size;
        }

        public bool IsOverlap(Rectangle2 rect)
        {
            return Utils.IsOverlap(Center, Size, rect.Center, rect.Size);
        }
    }
}
