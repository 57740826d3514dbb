using UnityEngine;

namespace Vis
{
    public static class VectorUtils
    {
		/// <summary>
		/// lineVec is expected to be of unit length; each axis is projected on its own.
		/// </summary>
		public static float DistanceToLine( Vector2 fromPoint, Vector2 pointOnLine, Vector2 lineVec )
		{
			float distanceX = pointOnLine.x - fromPoint.x - ( pointOnLine.x - fromPoint.x ) * lineVec.x * lineVec.x;
			float distanceY = pointOnLine.y - fromPoint.y - ( pointOnLine.y - fromPoint.y ) * lineVec.y * lineVec.y;

			return new Vector2( distanceX, distanceY ).magnitude;
		}
    }
}
