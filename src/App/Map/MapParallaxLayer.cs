using UnityEngine;

namespace App.Map {
    /// <summary>
    /// Offset parallax layer
    /// </summary>
    public class MapParallaxLayer : MonoBehaviour {
        /// <summary>
        /// Distance, radio to layer speed
        /// </summary>
        public float Speed;

        public void OnCameraShift(Vector3 shift, Vector3 newPos) {
            Vector3 localPos = transform.localPosition;
            // Speed 1 keeps the layer fixed and 0 moves it by the full shift. For example, Speed
            // 0.25 moves it by 0.75 of the shift.
            localPos += shift * (1-Speed);
            transform.localPosition = localPos;
        }
    }
}
