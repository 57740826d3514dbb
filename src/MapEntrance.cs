/*
 * Slides a transform in along x, from distance on the side opposite direction back to its original
 * position, over duration with an ease-in-out. The loading overlay shows during the slide.
 * Afterwards it restores the exact position, clears map.MapEntering and hides the overlay.
 */
using System.Collections;
using Lib.Vis;
using UnityEngine;

public class MapEntrance : MonoBehaviour
{
	[SerializeField]
	private float duration = 0.2f;

	[SerializeField]
	private float distance = 5.0f;

	public IEnumerator Play(Transform tr, Map.WorldMap map, int direction)
	{
		App.Root.Instance.UiManager.ShowNetActionLoading(true);
		Vector3 originalPosition = tr.position;
		// With the defaults and a direction of 1, the slide starts 5 units to the left (offset -5)
		// and eases to 0.
		float startValue = distance * -direction;
		float endValue = 0.0f;
		yield return StartCoroutine(Utils.LerpWithEase(startValue, endValue, duration, delegate(float value)
		{
			tr.position = new Vector3(originalPosition.x + value, originalPosition.y, originalPosition.z);
		}, Ease, null));
		// Snaps back to the stored position so the slide ends exactly where it began.
		tr.position = originalPosition;
		map.MapEntering = false;
		App.Root.Instance.UiManager.HideNetActionLoading();
	}
	
	private static float Ease(float c)
	{
		float cc = c * c;
		// Ease-in-out: inputs 0, 0.25, 0.5 and 1 map to 0, 0.1, 0.5 and 1. The denominator is
		// smallest at c = 0.5, where it is 0.5, so it never reaches zero on [0, 1].
		return cc / (2.0f * (cc - c) + 1);
	}
}
