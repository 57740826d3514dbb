using UnityEngine;

namespace Vis
{
    public static class VectorUtils
    {
		/// <summary>
		/// lineVec is expected to be of unit length; the offset is projected onto it with the dot product.
		/// </summary>
		public static float DistanceToLine( Vector2 fromPoint, Vector2 pointOnLine, Vector2 lineVec )
		{
			float projection = ( pointOnLine.x - fromPoint.x ) * lineVec.x + ( pointOnLine.y - fromPoint.y ) * lineVec.y;
			float distanceX = pointOnLine.x - fromPoint.x - projection * lineVec.x;
			float distanceY = pointOnLine.y - fromPoint.y - projection * lineVec.y;

			return new Vector2( distanceX, distanceY ).magnitude;
		}
    }
}
