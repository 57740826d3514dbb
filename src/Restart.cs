/*
 * Runs when the restart scene loads. It tears down the current Root, invokes its
 * PostRestartAction, and destroys every remaining object not named in PERSISTENT_OBJECTS, with
 * IsQuitting raised meanwhile.
 */
using System.Collections.Generic;
using UnityEngine;

public class Restart : MonoBehaviour
{
	private static List<string> PERSISTENT_OBJECTS = new List<string>()
	{
		"Infinario Coroutines",
		"UnityFacebookSDKPlugin",
		"Restart",
		"Root",
		"RestartCanvas",
		"~LeanTween"
	};

	private void Awake()
	{
		App.Root.BootFinished = false;
		App.Root.IsQuitting = true;

		GameObject oldRootGameObject = App.Root.instance.gameObject;
		App.Root.Instance.PostRestartAction();
		// Clearing instance before the destroy lets a new Root become the singleton in its Awake.
		App.Root.instance = null;
		DestroyImmediate(oldRootGameObject);

		Transform[] transforms = FindObjectsOfType<Transform>();
		for (int i = 0; i < transforms.Length; ++i)
			if (transforms[i] != null)
				if (!PERSISTENT_OBJECTS.Contains(transforms[i].name))
					DestroyImmediate(transforms[i].gameObject);

		App.Root.IsQuitting = false;
	}
}
