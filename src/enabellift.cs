/*
 * Keeps Liftbase's Loopmove disabled from start until an object named front wheel or rear wheel
 * enters this trigger.
 */
using UnityEngine;

public class enabellift : MonoBehaviour {
	bool isactivate;
	public GameObject Liftbase;
	// Use this for initialization
	void Start () {
	Liftbase.GetComponent<Loopmove>().enabled = false;
	}
	void OnTriggerEnter (Collider col){
		if (col.gameObject.name == "front wheel" || col.gameObject.name == "rear wheel"){
			Liftbase.GetComponent<Loopmove>().enabled = true;
		}
	}
}
