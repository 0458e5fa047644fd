using UnityEngine;

/// <summary>
/// Follows _Target at the offset it had when the target was set. A crash sets _Target to null and
/// the camera stays where it is.
/// </summary>
public class CameraController : MonoBehaviour {
	public static CameraController Instance;
	public Transform _Target;
	private Transform followed;
	private Vector3 offset;

	void Awake () {
		Instance = this;
	}

	void LateUpdate () {
		if (_Target == null)
			return;
		if (followed != _Target) {
			followed = _Target;
			offset = transform.position - _Target.position;
		}
		transform.position = _Target.position + offset;
	}
}
