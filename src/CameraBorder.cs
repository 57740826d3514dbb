/*
 * MonoBehaviour that holds a serialized Camera reference, which can be set in the inspector.
 */
using UnityEngine;

public class CameraBorder : MonoBehaviour 
{
    [SerializeField]
    private Camera camera;
}
