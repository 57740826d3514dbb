/*
 * Applies layer and sorting settings to a GameObject and all of its descendants, inactive ones
 * included, because each GetComponentsInChildren call passes true. SetSortingOrder and the int
 * SetSortingLayer overwrite values on SpriteRenderers only. The string SetSortingLayer and
 * SetSortingOrderOffset add an offset to both SpriteRenderers and ParticleSystemRenderers.
 */
using UnityEngine;
using System;

public static class Layers
{
	public static void SetLayer (GameObject go, int layer)
	{
		Transform[] transforms = go.GetComponentsInChildren<Transform> (true);
		Array.ForEach (transforms, x => x.gameObject.layer = layer);
	}

	public static void SetSortingLayer (GameObject go, int layer)
	{
		SpriteRenderer[] renderers = go.GetComponentsInChildren<SpriteRenderer> (true);
		Array.ForEach (renderers, x => x.sortingLayerID = layer);
	}

	public static void SetSortingLayer (GameObject go, string layer, int offset)
	{
		SpriteRenderer[] renderers = go.GetComponentsInChildren<SpriteRenderer> (true);
		ParticleSystemRenderer[] particleRenderers = go.GetComponentsInChildren<ParticleSystemRenderer> (true);

		Array.ForEach (renderers, x => {
			x.sortingLayerName = layer;
			x.sortingOrder += offset;					
		});
		
		Array.ForEach (particleRenderers, x => {
			x.sortingLayerName = layer;
			x.sortingOrder += offset;					
		});
	}

	public static void SetSortingOrder (GameObject go, int order)
	{
		SpriteRenderer[] renderers = go.GetComponentsInChildren<SpriteRenderer> (true);
		Array.ForEach (renderers, x => x.sortingOrder = order);
	}

	/// <summary>
	/// Adding keeps the relative order: renderers at 0 and 2 with offset 5 become 5 and 7.
	/// </summary>
	public static void SetSortingOrderOffset (GameObject go, int offset)
	{
		SpriteRenderer[] renderers = go.GetComponentsInChildren<SpriteRenderer> (true);
		ParticleSystemRenderer[] particleRenderers = go.GetComponentsInChildren<ParticleSystemRenderer> (true);

		Array.ForEach (renderers, x => {
			x.sortingOrder += offset;
		});

		Array.ForEach (particleRenderers, x => {
			x.sortingOrder += offset;
		});
	}

	/// <summary>
	/// Adds order to each Canvas's current sortingOrder instead of assigning it.
	/// </summary>
	public static void SetCanvasLayersOrder (GameObject go, int order)
	{
		Canvas[] canvases = go.GetComponentsInChildren<Canvas> (true);
		Array.ForEach (canvases, x => x.sortingOrder += order);
	}
}
