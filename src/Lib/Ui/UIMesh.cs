/*
 * Draws a UI polygon from normalized vertices scaled to the rect, as a triangle fan from the first
 * vertex. Helper methods convert between world positions and normalized rect coordinates, and edit
 * the vertex list by appending, inserting near the closest edge or removing the nearest point.
 * With UseAnimations on, Update compares each child transform with the vertex at the same index;
 * when any has moved, it copies the child positions back into Vertices and redraws.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Core;
using Dbg;

namespace Lib.Ui
{
	[ExecuteInEditMode]
	public class UIMesh : Graphic
	{
		[HideInInspector]
		public List<Vector2> Vertices;
		[HideInInspector]
		public List<int> Triangles;

		public bool close;

		public bool UseAnimations;

		void Awake()
		{
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			
			vh.Clear();
			if (Vertices != null)
			{
				// Triangles is rebuilt on every mesh pass to mirror the indices given to the
				// VertexHelper, so it must be non-null whenever Vertices is.
				Triangles.Clear();
				UIVertex vert = UIVertex.simpleVert;
				for (int i = 0; i < Vertices.Count; ++i)
				{
					// Vertices are fractions of the rect: (0.5, 0.25) on a 200×100 rect becomes
					// local (100, 25).
					float x = Vertices[i].x * rectTransform.rect.width;
					float y = Vertices[i].y * rectTransform.rect.height;
					vert.position = new Vector2(x, y);
					vert.color = color;
					vh.AddVert(vert);
				}
				// Builds a fan: 5 vertices give triangles (0,1,2), (0,2,3) and (0,3,4), and fewer
				// than 3 vertices give none.
				for (int i = 0; i < Vertices.Count - 2; ++i)
				{
					vh.AddTriangle(0, i + 1, i + 2);
					Triangles.AddRange(new List<int> { 0, i + 1, i + 2 });
				}
				if (this.close && Vertices.Count > 3)
				{
					// Closing adds one more triangle from the last vertex back to vertices 0 and
					// 1.
					vh.AddTriangle(Vertices.Count - 1, 0, 1);
					Triangles.AddRange(new List<int> { Vertices.Count - 1, 0, 1 });
				}
			}

		}

		public Vector3 GetVertexLocalNormalizedPosition(Vector3 vertexWorldPos)
		{
			RectTransform trans = transform as RectTransform;

			// This reverses GetVertexWorldPosition: it subtracts the rect's world position, then
			// divides by width and height, leaving z unchanged.
			vertexWorldPos.x -= trans.position.x;
			vertexWorldPos.y -= trans.position.y;

			vertexWorldPos.x /= trans.rect.width;
			vertexWorldPos.y /= trans.rect.height;

			return vertexWorldPos;
		}

		public Vector3 GetVertexWorldPosition (Vector3 normalizedPos)
		{
			RectTransform trans = transform as RectTransform;
			float x = trans.position.x + normalizedPos.x * trans.rect.width;
			float y = trans.position.y + normalizedPos.y * trans.rect.height;
			return new Vector3(x, y, 0);
		}
	

		public void AddVertexToEnd(Vector2 pos)
		{
			Vertices.Add(pos);
		}

		public void RemoveVertexAroundPosition (Vector2 pos, float relativeDistance)
		{
			float lowestDistance = float.MaxValue;		//arbitrary distance to compare to
			int removeIndex = -1;

			for (int i = 0; i < Vertices.Count; i++)
			{
				float dist = (pos - Vertices[i]).sqrMagnitude;
				// Only vertices within relativeDistance are candidates, compared as squared
				// distances; the nearest is removed, and nothing is removed if none is in range.
				if (dist < relativeDistance * relativeDistance && dist < lowestDistance)
				{
					removeIndex = i;
					lowestDistance = dist;
				}
			}

			if (removeIndex != -1)
			{
				Vertices.RemoveAt(removeIndex);
			}
		}

		public void AddVertexBetweenClosest (Vector2 pos)
		{
			// Finds the edge between consecutive vertices that is closest to pos and inserts pos
			// just after that edge's start.
			int totalVertices = Vertices == null ? 0 : Vertices.Count;
			int insertIndex = 0;
			float lowestDistance = float.MaxValue;

			//get the line that is closest to this position
			for (int i = 0; i < totalVertices - 1; i++)
			{
				float distP = global::Vis.VectorUtils.DistanceToLine(pos, Vertices[i], Vertices[i + 1] - Vertices[i]);

				if (distP < lowestDistance)
				{
					insertIndex = i + 1;
					lowestDistance = distP;
				}
			}

			// insertIndex is at most totalVertices - 1 whenever any vertex exists, so the else
			// branch runs only for an empty list.
			if (insertIndex < totalVertices)
			{
				Vertices.Insert(insertIndex, pos);
			}
			else
			{
				Vertices.Insert(0, pos);
			}

		}

		private List<Vector2> GetSortedCopy(List<Vector2> vertices, Vector2 pos)
		{
			// Returns a new list ordered by squared distance from pos, nearest first, and leaves
			// the input unchanged.
			List<Vector2> verticesCopy = new List<Vector2>(vertices);
			verticesCopy.Sort(
				(Vector2 v1, Vector2 v2) =>
				{
					float d = (v1 - pos).sqrMagnitude;
					float d2 = (v2 - pos).sqrMagnitude;
					return d.CompareTo(d2);
				}

			);

			return verticesCopy;
		}


		/// <summary>
		/// Only used for animations
		/// </summary>
		void Update()
		{
			if(UseAnimations && IsVerticesDirty())
			{
				SyncPhysicalPoints();
			}
		}

		private bool IsVerticesDirty()
		{
			// Child i is matched to vertex i, and a count mismatch reports no change. A vertex
			// counts as moved when its world position differs from its child's by more than 0.001
			// squared, about 0.03 units.
			if (transform.childCount == Vertices.Count)
			{
				for (int i = 0; i < transform.childCount; i++)
				{
					if ((GetVertexWorldPosition(Vertices[i]) - transform.GetChild(i).position).sqrMagnitude > 0.001f)
					{
						return true;
					}
				}
				return false;
			}
			else
			{
				return false;
			}
		}

		private void SyncPhysicalPoints ()
		{
			if (transform.childCount == Vertices.Count)
			{
				for (int i = 0; i < transform.childCount; i++)
				{
					// Child order must match vertex order, because child i overwrites Vertices[i].
					Vertices[i] = GetVertexLocalNormalizedPosition(transform.GetChild(i).position);
					SetVerticesDirty();
				}
			}
			else
			{
				Log.Error("the position didn't update because you've added or removed a physical vertex at run time!  No bueno!!");
			}


		}
	}
}
