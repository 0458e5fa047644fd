using UnityEngine;

/// <summary>
/// Follows _Target at the offset it had from the first target, so a bike spawned again is followed
/// as the first one was. A crash sets _Target to null and the camera stays where it is.
/// </summary>
public class CameraController : MonoBehaviour {
	public static CameraController Instance;
	public Transform _Target;
	private bool placed;
	private Vector3 offset;

	void Awake () {
		Instance = this;
	}

	void LateUpdate () {
		if (_Target == null)
			return;
		if (!placed) {
			placed = true;
			offset = transform.position - _Target.position;
		}
		transform.position = _Target.position + offset;
	}
}
