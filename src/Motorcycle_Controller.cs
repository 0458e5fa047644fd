/*
 * Drives a physics motorcycle from public input flags. FixedUpdate turns accelerate and brake into
 * wheel torque and left or right into body torque, and reports ground changes to MenuManager.
 * Update sets engine audio, the boost countdown and the exhaust rate. Boost scales the wheels'
 * speed cap and torque for two seconds. Crashed frees the rider ragdoll, ends control and notifies
 * MenuManager, once per crash.
 */
using UnityEngine;
using System.Collections;

public class Motorcycle_Controller : MonoBehaviour {
	
	public static Motorcycle_Controller Instance;
	
	private float fixedTime; 
	
	public bool crash = false;
	/// <summary>
	/// Once true, Crashed returns at once, so a second call does nothing.
	/// </summary>
	public bool crashed = false;
	
	/// <summary>
	/// This class only reads the two wheel contact flags; FixedUpdate derives onGround and inAir
	/// from them.
	/// </summary>
	public bool frontGround = false;
	public bool rearGround = false;
	public bool onGround = false;
	public bool inAir = false;
	
	public Rigidbody body;
	public Rigidbody rider;
	public Rigidbody frontFork;
	public Rigidbody frontWheel;
	public Rigidbody rearFork;
	public Rigidbody rearWheel;
	
	/// <summary>
	/// Caps wheel angular velocity and scales torque: with 60, a fixed step of 0.02 and no boost,
	/// accelerating below the cap adds 1.2 rad/s to the front wheel per step, with mass ignored
	/// because of VelocityChange.
	/// </summary>
	public float speed = 60f;
	public float groundedWeightFactor = 20f;
	public float inAirRotationSpeed = 10f;
	public float wheelieStrength = 15f;
	
	public bool isControllable = true;
	
	public ParticleSystem exhaustParticle;
	ParticleSystem.EmissionModule exhaustParticleEM;
	
	RaycastHit hit;
	
	public AudioSource _IdleAudio;
	public AudioSource _ThrottleAudio;
	private float pitch;
	bool flip;
	
	public bool accelerate =false;
	public bool brake = false; 
	public bool left = false;
	public bool right = false;
	public bool leftORright=false; 
	public bool crouch = false;

    private float _BoostAmount = 1;
    private float _SpeedBoostTimer;
	
	/// <summary>
	/// Wheels are unfrozen here, but Start freezes them again; accelerate or brake unfreeze the
	/// rear wheel in FixedUpdate.
	/// </summary>
	void Awake(){
		Instance = this;
		UnFreezeWheels ();
	}
	
	// Use this for initialization
	IEnumerator Start () {
		accelerate = false;
		brake =false;
		left = false;
		right = false;
		leftORright=false; 
		crouch = false;
		
		Input.multiTouchEnabled = true;
		
		crash = false;
		crashed = false;
		
		isControllable = true;

        CameraController.Instance._Target = body.transform;
		
		Physics.IgnoreCollision(frontWheel.GetComponent<Collider>(), body.GetComponent<Collider>());
		Physics.IgnoreCollision(rearWheel.GetComponent<Collider>(), body.GetComponent<Collider>());
		// Rider parts and bike parts ignore each other until Crashed turns Ragdoll–Motorcycle
		// collisions back on.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Motorcycle"), LayerMask.NameToLayer("Ragdoll"), true);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Motorcycle"), LayerMask.NameToLayer("Motorcycle"), true);
		
		frontWheel.maxAngularVelocity = speed;
		rearWheel.maxAngularVelocity = speed;
		frontWheel.freezeRotation = true;
		rearWheel.freezeRotation = true;
		
		exhaustParticleEM = exhaustParticle.emission;

        yield return new WaitForSeconds (1f);
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(isControllable){ 
			// Euler z runs 0 to 360: a z of 215 sets flip, and it clears once z passes 320 or
			// drops below 30.
			if(body.rotation.eulerAngles.z > 210.0){
				if(body.rotation.eulerAngles.z < 220){	
				flip = true;
				}
			}
			if(body.rotation.eulerAngles.z > 320 && flip){
				flip = false;
				
			}
			if(body.rotation.eulerAngles.z < 30 && flip){
				flip = false;
				
			}
			
			if (crashed){
				_IdleAudio.volume = 0f;
				_ThrottleAudio.volume = 0f;
			}
			else {
				if(accelerate){
					// Pitch grows with rear wheel spin: magnitude 30 gives 900 / 60 = 15, times a
					// 0.016 s frame is 0.24, so pitch is 1.24, inside the 1 to 1.5 clamp.
					pitch =  rearWheel.angularVelocity.sqrMagnitude / speed;
					pitch = pitch * Time.deltaTime ;
					pitch = Mathf.Clamp (pitch + 1,1f,1.5f);
					_IdleAudio.volume = 0f;
					_ThrottleAudio.volume = 1f;
					_ThrottleAudio.pitch = pitch;
				}
				else {
					pitch = Mathf.Clamp (pitch - Time.deltaTime*2, 1f,1.5f);
					_IdleAudio.volume = 0.2f;
					_ThrottleAudio.volume = 0.5f;
					_ThrottleAudio.pitch = pitch;
				}
			}

            if (_SpeedBoostTimer > 0)
            {
                _SpeedBoostTimer -= Time.deltaTime;

                // BoostOver runs once, on the frame the timer crosses zero, since the outer check
                // fails afterwards.
                if (_SpeedBoostTimer <= 0)
                    BoostOver();
            }
			
			
		}

	
				
		else { // disable controlls if game isnt in 'isControllable' mode
			accelerate=false;
			brake=false;
			left=false;
			right=false;
			leftORright=false; 
					
		}

        if (accelerate)
            exhaustParticleEM.rateOverTime = 20;

        else
            exhaustParticleEM.rateOverTime = 1;
	}

    /// <summary>
    /// Resets the timer to 2 s, so a new boost extends the current one and its amount replaces the
    /// old; amount 1.5 with speed 60 gives a cap of 90.
    /// </summary>
    public void Boost(float amount)
    {
        MenuManager.Instance.PlayBoostSound();

        _SpeedBoostTimer = 2;
        _BoostAmount = amount;

        frontWheel.maxAngularVelocity = speed * _BoostAmount;
        rearWheel.maxAngularVelocity = speed * _BoostAmount;
    }

    void BoostOver()
    {
        _BoostAmount = 1;

        frontWheel.maxAngularVelocity = speed;
        rearWheel.maxAngularVelocity = speed;
    }
	
	public void Crashed(){
        if (crashed)
            return;
		if (Instance != null){
			Instance.crash = true;
		}
		
		CameraController.Instance._Target = null;
		
		Rigidbody[] rigidbodies = rider.GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody part in rigidbodies){
			part.isKinematic = false;
			part.constraints = RigidbodyConstraints.None;
			part.interpolation = RigidbodyInterpolation.Interpolate;
			part.collisionDetectionMode = CollisionDetectionMode.Continuous;
		}
		
		// Rider is thrown at five times the bike's motion: body velocity (4, 1, 0) gives (20, 5,
		// 0).
		rider.velocity = body.velocity * 5f;
		rider.angularVelocity = body.angularVelocity * 5f;
		
		body.constraints = RigidbodyConstraints.None;
		
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ragdoll"), LayerMask.NameToLayer("Motorcycle"), false);
		
		isControllable = false;

        crashed = true;

        MenuManager.Instance.Crashed();
		frontWheel.freezeRotation = true;
		rearWheel.freezeRotation = true;

        _IdleAudio.volume = 0f;
        _ThrottleAudio.volume = 0f;
		
	}
	
	public void UnFreezeWheels(){
		frontWheel.freezeRotation = false;
		rearWheel.freezeRotation = false;
	}
	
	void FixedUpdate () {
        if (isControllable)
        {
            if (accelerate)
            { //accelerating
				
                if (frontWheel.angularVelocity.magnitude < speed * _BoostAmount)
                    frontWheel.AddTorque(new Vector3(0, 0, -speed * _BoostAmount * Time.fixedDeltaTime), ForceMode.VelocityChange);

                rearWheel.freezeRotation = false;
				
                if (rearWheel.angularVelocity.magnitude < speed * _BoostAmount){
                    float torqueFactor = 0.8f;
                    // Rear wheel gets 0.8 of the torque, or 0.4 when the front wheel is off the
                    // ground: 0.96 versus 0.48 rad/s per step at speed 60.
                    if (!frontGround)
                        torqueFactor = 0.4f;
					
                    rearWheel.AddTorque (new Vector3(0, 0, -speed * _BoostAmount * Time.fixedDeltaTime * torqueFactor), ForceMode.VelocityChange);
				}

            }

            else if (brake){

                // Braking pushes the opposite way at half strength and half the cap: at speed 60,
                // 0.6 rad/s per step while under 30.
                if (frontWheel.angularVelocity.magnitude < speed/2 * _BoostAmount)
                    frontWheel.AddTorque(new Vector3(0, 0, speed * _BoostAmount * Time.fixedDeltaTime * 0.5f), ForceMode.VelocityChange);
					

                rearWheel.freezeRotation = false;
				
				if (rearWheel.angularVelocity.magnitude < speed/2 * _BoostAmount)
                    rearWheel.AddTorque(new Vector3(0, 0, speed * _BoostAmount * Time.fixedDeltaTime * 0.5f), ForceMode.VelocityChange);

            }

            if (left){
				
				if(!inAir){
					
					body.AddTorque(new Vector3(0,0,groundedWeightFactor * Time.fixedDeltaTime));
					
					// Lifts the front with a force along the body's up, applied half a unit below
					// the front wheel and growing with squared speed: at 10 m/s, 15 × 100 × 0.02 =
					// 30.
					body.AddForceAtPosition(body.transform.up * wheelieStrength * body.velocity.sqrMagnitude * Time.fixedDeltaTime, new Vector3(frontWheel.position.x, frontWheel.position.y-0.5f, body.transform.position.z));
				}
				
				else {
					
					body.AddTorque(new Vector3(0,0,inAirRotationSpeed * Time.fixedDeltaTime));
				}
				
				
			}
			
			else if (right){
				
				if(!inAir)
					body.AddTorque(new Vector3(0,0,-groundedWeightFactor * Time.fixedDeltaTime));
				
				else{
					
					body.AddTorque(new Vector3(0,0,-inAirRotationSpeed * Time.fixedDeltaTime));
				}
				
				
			}
			// MenuManager hears only changes of state, while inAir is rewritten each step as the
			// opposite of any wheel contact.
			if (frontGround || rearGround){
				if(!onGround){
					onGround = true;
					MenuManager.Instance.OnGround();
				}
				inAir = false;

			}

			else{
				if(onGround){
						onGround = false;
						MenuManager.Instance.OffGround();
				}
				inAir = true;
			}


        }
	}
	
}
