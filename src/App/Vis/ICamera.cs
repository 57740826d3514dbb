/*
 * Camera over a Unity Camera. Callers read its position, size, bounds, rotation, orthographic
 * size, aspect and zoom, convert between screen, viewport and world coordinates, and move, rotate
 * or zoom it. Every move and zoom call takes useLimits, which decides whether Limits applies. Zoom
 * comes in absolute SetZoom and relative ZoomBy forms, each with or without a center point.
 */
using App.Battle;
using UnityEngine;

namespace App.Vis
{
	public interface ICamera
	{
		Vector3 Position { get; }
		Vector2 Size { get; }
		Vector3 MinCoords { get; }
		Vector3 MaxCoords { get; }

		Vector3 InitialPos { get; set; }
		Camera Main { get; }
		CameraLimits Limits { get; set;}

		float Rotation { get;}
		float OrthographicSize { get; } 
		float Aspect { get; }

		float Zoom { get; }

		Vector3 ScreenToWorldDir(Vector2 screenVec);


		Vector3 ViewPortToWorldPoint (Vector3 viewPort);
		Vector3 ViewportCoord (Vector3 pos); 

		void Shift(Vector3 dir, bool useLimits);
		void SetRotation(float rotZ);
		void SetPosition(Vector3 pos, bool useLimits);
		void SetZoom(float zoom, Vector3 center, bool useLimits);
		void SetZoom(float zoom, bool useLimits);
		void ZoomBy (float delta, Vector3 center, bool useLimits);
		void ZoomBy (float delta, bool useLimits);
	}
}
