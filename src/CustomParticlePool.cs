/*
 * Spawns a fixed number of particles one at a time, each placed at a random point around this
 * object and parented under a destination or named transform. Emit stores the destination and the
 * destroy flag, then starts a coroutine. For each particle the coroutine instantiates a container,
 * nests a particle prefab inside it, fires it with a callback that invokes OnParticleFinish, and
 * waits emitDelay seconds before the next. After the loop the pool can destroy its own GameObject.
 */
using UnityEngine;
using System.Collections;
using System;
using Lib.Ui;

public class CustomParticlePool : MonoBehaviour
{
	
	/// <summary>
	/// Each fired container's finish callback invokes this directly, so it must be assigned before
	/// any container finishes.
	/// </summary>
	public Action OnParticleFinish;

	public string DestinationTransformName;
	public string ParticleParentName;

	public int ParticleCount;
	[SerializeField]
	CustomParticle particleContainerPrefab;
	[SerializeField]
	GameObject particlePrefab;
	[SerializeField]
	float emitDelay;

	public float radius = 1.0f;

	[SerializeField]
	float containerScale = 1.0f;

	[SerializeField]
	private bool randomContainerRotation;

    private bool destroyAfterEmit;
    private  Transform destinationTransform;

    public void Emit(bool destroyAferEmit=false, Transform destinationTransform = null)
	{
        this.destinationTransform = destinationTransform;
        destroyAfterEmit = destroyAferEmit;
        StartCoroutine(EmitCoroutine());
	}

	private System.Collections.IEnumerator EmitCoroutine ()
	{
		for(int i = 0; i < ParticleCount; i++)
		{
			CustomParticle particleContainer = Instantiate(particleContainerPrefab.gameObject).GetComponent<CustomParticle>();
            // A destination passed to Emit takes precedence; otherwise the transform is looked up
            // by DestinationTransformName on every iteration.
            Transform dstTransform = destinationTransform != null ? destinationTransform : GameObject.Find (DestinationTransformName).transform;
			particleContainer.DestinationTransform = dstTransform;
			Transform particleParent = dstTransform;
			if(!string.IsNullOrEmpty(ParticleParentName))
			{
				particleParent = GameObject.Find(ParticleParentName).transform;
			}	
			particleContainer.transform.SetParent(particleParent);
			particleContainer.transform.localScale = new Vector3(containerScale, containerScale, 1f);
			Vector2 rndInsideCircle = UnityEngine.Random.insideUnitCircle;
			// The offset is a random point in the unit disc scaled by radius, in x and y only;
			// with radius 2 the container lands up to 2 units from this object.
			particleContainer.transform.position = transform.position + new Vector3(rndInsideCircle.x, rndInsideCircle.y, 0f) * radius;
			GameObject particle = Instantiate(this.particlePrefab);
			particle.transform.SetParent(particleContainer.transform);
			particle.transform.localPosition = Vector3.zero;
			particle.transform.localScale = Vector3.one;
			if(randomContainerRotation)
			{
				particleContainer.transform.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0, 360));
			}
			particleContainer.Fire(()=>{OnParticleFinish();});

			// This wait also runs after the last particle, so a requested self-destroy happens
			// emitDelay seconds after the final spawn.
			yield return new WaitForSeconds(emitDelay);
		}

        if (destroyAfterEmit)
        {
            Destroy(gameObject);
        }


	}
}
