/*
 * Reads the SpriteRenderer's colour once in Awake and writes it back in every LateUpdate, which
 * undoes colour changes made by other scripts during the frame.
 */
using UnityEngine;

namespace App.Vis
{
    public class ColorForcer : MonoBehaviour
    {
        Color color;
        SpriteRenderer ren;
        void Awake()
        {
            ren = GetComponent<SpriteRenderer>();
            if (ren != null)
            {
                color = ren.color;
            }
        }

        void LateUpdate()
        {
            if (ren != null)
            {
                ren.color = color;
            }
        }
    }
}
