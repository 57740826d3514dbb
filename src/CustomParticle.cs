using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// One particle container of a CustomParticlePool: flies from where it was placed to
/// DestinationTransform in flyTime seconds, then reports and removes itself.
/// </summary>
public class CustomParticle : MonoBehaviour
{
	public Transform DestinationTransform;

	[SerializeField]
	float flyTime = 1.0f;

	public void Fire(Action onFinish)
	{
		StartCoroutine(FlyCoroutine(onFinish));
	}

	private IEnumerator FlyCoroutine(Action onFinish)
	{
		Vector3 startPosition = transform.position;
		float t = 0f;
		while (t < 1f)
		{
			t = Mathf.Min(1f, t + Time.deltaTime / flyTime);
			transform.position = Vector3.Lerp(startPosition, DestinationTransform.position, t);
			yield return null;
		}
		if (onFinish != null)
			onFinish();
		Destroy(gameObject);
	}
}
