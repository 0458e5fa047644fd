/*
 * When an object named Fallobj hits it, frees its own and Fallingobject's rigidbody constraints,
 * then destroys its parent a second later.
 */
using UnityEngine;

public class Fallbridge : MonoBehaviour {
	public Transform  Fallingobject ;
	// Use this for initialization
	void Start () {
	
	}
void OnCollisionEnter (Collision col){
	if (col.gameObject.name == "Fallobj"){
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
			Fallingobject.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
				Destroy (transform.parent.gameObject,1f);
	}
}
}
