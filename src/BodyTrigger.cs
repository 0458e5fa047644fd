using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BodyTrigger : MonoBehaviour
{
    public bool finish;
	// Use this for initialization
	void Start ()
	{
	    finish = false;
		// Keeps the body trigger from colliding with the bike's own collider.
		if (transform.parent.GetComponent<Collider> ())
			Physics.IgnoreCollision (GetComponent<Collider> (), transform.parent.GetComponent<Collider> ());

	}

	void OnTriggerEnter (Collider collider)
	{

        // Once the finish is reached, later contacts, including ground hits, are ignored.
        if (finish)
            return;

		//If Its hit the Finish TrggerLine and Its Still Fine
		if (collider.gameObject.tag == "Finish" && Motorcycle_Controller.Instance != null && !Motorcycle_Controller.Instance.crash) {
			//Its a Finish Line
            finish = true;
			Motorcycle_Controller.Instance.isControllable = false;
			Motorcycle_Controller motorbikeController = transform.root.GetComponentInChildren<Motorcycle_Controller> ();
			// Freezing the rear wheel's rotation stops it from driving the bike on after the
			// finish.
			motorbikeController.rearWheel.freezeRotation = true;
            
			MenuManager.Instance.Finished ();
		}



		//If its hit a ground
		else if (collider.gameObject.tag == "Ground" && Motorcycle_Controller.Instance != null &&!Motorcycle_Controller.Instance.crash) {
			Debug.Log ("Crashed with " + collider.gameObject.name);
			
			Motorcycle_Controller.Instance.Crashed();



		}
	}
}
