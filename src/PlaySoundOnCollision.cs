/*
 * Plays one clip picked at random from _AudioToPlay through this object's AudioSource on each
 * collision.
 */
using UnityEngine;

public class PlaySoundOnCollision : MonoBehaviour {

	private AudioSource _AudioSource;
	public AudioClip[] _AudioToPlay;

	void Awake(){
		_AudioSource = GetComponent<AudioSource> ();
	}

	void OnCollisionEnter (Collision collision){
		_AudioSource.PlayOneShot (_AudioToPlay [Random.Range(0, _AudioToPlay.Length)]);
	}

}
