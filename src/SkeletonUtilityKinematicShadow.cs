/*
 * Runs a skeleton's bone physics on a copy of this object. Start makes the copy, removes joints,
 * rigidbodies and colliders from the original, and maps each copied bone that has a Rigidbody to
 * the original bone of the same name. FixedUpdate moves the copy's root rigidbody to this
 * transform and writes each mapped local pose back onto the original.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkeletonUtilityKinematicShadow : MonoBehaviour{

	public Transform parent;
	Dictionary<Transform, Transform> shadowTable;
	GameObject shadowRoot;
	public bool hideShadow = true;

	void Start () {
		shadowRoot = GameObject.Instantiate(this.gameObject) as GameObject;
		if(hideShadow) shadowRoot.hideFlags = HideFlags.HideInHierarchy;

		if(parent == null)
			shadowRoot.transform.parent = transform.root;
		else
			shadowRoot.transform.parent = parent;

		shadowTable = new Dictionary<Transform, Transform>();
		Destroy(shadowRoot.GetComponent<SkeletonUtilityKinematicShadow>());

		shadowRoot.transform.position = transform.position;
		shadowRoot.transform.rotation = transform.rotation;

		// mag is the world length of this transform's unit x axis, for example 2 at scale 2. With
		// the copy reset to unit scale, its joint anchors are multiplied by mag.
		Vector3 dir = transform.TransformPoint(Vector3.right);
		float mag = Vector3.Distance(transform.position, dir);
		shadowRoot.transform.localScale = Vector3.one;

		Joint[] joints = shadowRoot.GetComponentsInChildren<Joint>();
		foreach(Joint j in joints){
			j.connectedAnchor *= mag;
		}

		// From here the original loses its physics components, so only the copy simulates while
		// the original bones just follow.
		Joint[] destroyJoints = this.GetComponentsInChildren<Joint>();
		foreach(Joint dJ in destroyJoints)
			Destroy(dJ);

		Rigidbody[] destroyRigidbodies = this.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody dR in destroyRigidbodies)
			Destroy(dR);

		Collider[] destroyColliders = this.GetComponentsInChildren<Collider>();
		foreach(Collider dC in destroyColliders)
			Destroy(dC);


		SkeletonUtilityBone[] shadowBones = shadowRoot.GetComponentsInChildren<SkeletonUtilityBone>();
		SkeletonUtilityBone[] bones = this.GetComponentsInChildren<SkeletonUtilityBone>();

		foreach(SkeletonUtilityBone b in bones){
			if(b.gameObject == this.gameObject) continue;
			
			foreach(SkeletonUtilityBone sb in shadowBones){
				// Only copied bones carrying a Rigidbody are mapped; the original's own root
				// object was skipped just above.
				if(sb.transform.GetComponent<Rigidbody>() == null) continue;
				if(sb.boneName == b.boneName){
					shadowTable.Add(sb.transform, b.transform);
					break;
				}
			}
		}

		foreach(SkeletonUtilityBone sb in shadowBones){
			Destroy(sb);
		}
	}

	void FixedUpdate () {
		shadowRoot.GetComponent<Rigidbody>().MovePosition(transform.position);
		shadowRoot.GetComponent<Rigidbody>().MoveRotation(transform.rotation);
		
		foreach(KeyValuePair<Transform, Transform> pair in shadowTable){
			pair.Value.localPosition = pair.Key.localPosition;
			pair.Value.localRotation = pair.Key.localRotation;
		}
	}
}
