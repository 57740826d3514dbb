/*
 * Map anchor that reparents a mission marker onto itself, centred at its local origin.
 */
using UnityEngine;

namespace Map {
public class MapSlot : MonoBehaviour {
	public bool Pvp;

	public string Id;

	public void InsertMission(BaseMission mission) {
		mission.transform.SetParent(transform);
		mission.transform.localPosition = Vector3.zero;
	}
}
}
