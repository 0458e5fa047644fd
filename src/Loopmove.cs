using UnityEngine;

/// <summary>
/// A lift's motion: while enabled it moves back and forth between where it started and offset,
/// taking moveTime each way.
/// </summary>
public class Loopmove : MonoBehaviour {
	public Vector3 offset = new Vector3 (0, 5, 0);
	public float moveTime = 2f;
	private Vector3 startPosition;
	private float elapsed;

	void Awake () {
		startPosition = transform.localPosition;
	}

	void Update () {
		elapsed += Time.deltaTime;
		transform.localPosition = startPosition + offset * Mathf.PingPong (elapsed / moveTime, 1f);
	}
}
