/*
 * Three bone-update event hooks and a LateUpdate for a skeleton animation.
 */
using UnityEngine;
using Spine;

public interface ISkeletonAnimation {
	event UpdateBonesDelegate UpdateLocal;
	event UpdateBonesDelegate UpdateWorld;
	event UpdateBonesDelegate UpdateComplete;
	
	void LateUpdate ();
}
