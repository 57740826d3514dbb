/*
 * Draws a single textured triangle filling the rect, with two base corners at the bottom and the
 * apex centered on the top edge. Setting Texture to a different value marks vertices and material
 * dirty so the graphic redraws. With no texture assigned, the built-in white texture is used.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Core;

namespace Lib.Ui
{
	[ExecuteInEditMode]
	public class UITriangle : Graphic
	{
		[SerializeField] private Texture texture;

		public UITriangle ()
		{
		}

		public Texture Texture
		{
			get
			{
				return texture;
			}
			set
			{
				if (texture == value)
					return;
				
				texture = value;
				SetVerticesDirty();
				SetMaterialDirty();
			}
		}

		public override Texture mainTexture
		{
			get
			{
				return texture == null ? s_WhiteTexture : texture;
			}
		}

		/// <summary>
		/// Calculate the vertices for the mesh.
		/// </summary>
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();

			// UVs are assigned as (0,0), (0,1) and (1,1) to the bottom-left, bottom-right and apex
			// vertices.
			vh.AddVert(new Vector3(rectTransform.rect.xMin, rectTransform.rect.yMin), color, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(rectTransform.rect.xMax, rectTransform.rect.yMin), color, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(rectTransform.rect.xMin +  (rectTransform.rect.xMax - rectTransform.rect.xMin)*0.5f, rectTransform.rect.yMax), color, new Vector2(1f, 1f));

			vh.AddTriangle(0, 1, 2);

		}
	}
}
