/*
 * An empty component whose class holds only a parameterless constructor.
 */
using UnityEngine;
namespace App.Map
{
    public class NoSpriteStreamer : MonoBehaviour
    {
        public NoSpriteStreamer()
        {

        }
    }
}
