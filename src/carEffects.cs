/*
 * Drives a vehicle's motor sound, exhaust smoke, lights and wheel spin, and deals damage when it
 * hits zombies or players. isActive, toggled by activate and deactivate, gates every physics-step
 * effect and all trigger damage. deactivate fades the motor volume to zero over three seconds,
 * with LeanTween calling fadeOutMotor. Start expects at least two AudioSource components on the
 * object: the first is used for the motor and the second for the out-of-fuel sound.
 */
using UnityEngine;

public class carEffects : MonoBehaviour {
	
	AudioSource soundMotor,soundNofuel;
	public AudioSource[] soundSources;	
	Rigidbody rb;	
	public bool playerDriving=false;	
	public GameObject lights;
	public ParticleSystem leftSmoke;	
	public ParticleSystem rightSmoke;	
	public float maxPitch =3f;
	public float pitchDivider=10f;
	public float maxMotorVol=0.2f;
	public float exhaustRate=5f;
	public float wheelRotationSpeed = 3f;
	public Transform wheelFrontLeft,wheelFrontRight,wheelBackLeft,wheelBackRight;
	Vector3 lastPosition;
	Transform tr;
	float speed=3f;
	float wheelrot=1f;
	float mag;
	
	public bool isActive= false;
	void Start() {
		
		rb = GetComponent<Rigidbody>();	
		tr=transform;
		soundSources = GetComponents<AudioSource>();		
		soundMotor = soundSources[0];
		soundNofuel = soundSources[1];
		
		lastPosition=tr.position;
		setLights("off");
		leftSmoke.Stop();
	}
	
	void FixedUpdate() {
			if (isActive){
				mag=rb.velocity.magnitude;
				if (Mathf.Abs(mag)>0.1){
					// Speed is the distance moved in one physics step divided by the step length,
					// times 3.6, the metres-per-second to kilometres-per-hour factor. Moving 0.2
					// units in a 0.02-second step gives 10, which scales to 36.
					speed=(tr.position-lastPosition).magnitude/Time.fixedDeltaTime*(3.6f);
					
					lastPosition=transform.position;
					// The value is clamped to 0..120 degrees per step and then negated. At speed
					// 36 with wheelRotationSpeed 3, the wheels turn -108 degrees each step; faster
					// speeds stop at -120.
					wheelrot = -Mathf.Clamp(speed*wheelRotationSpeed,0f,120f);
					if (wheelFrontLeft!=null) { wheelFrontLeft.transform.Rotate(wheelrot, 0, 0); }
					if (wheelFrontRight!=null) {wheelFrontRight.transform.Rotate(wheelrot,0,0);}
					if (wheelBackLeft!=null) {wheelBackLeft.transform.Rotate(wheelrot,0,0);}
					if (wheelBackRight!=null) {wheelBackRight.transform.Rotate(wheelrot,0,0);}
					leftSmoke.emissionRate = mag*exhaustRate;
					leftSmoke.startSize = Mathf.Clamp(speed/10f,0.2f,1f);
				}
				// The motor keeps playing while playerDriving is set, even when the car is still,
				// and the pitch is clamped so it never drops below 1.
				if ( (mag>0.1f) || playerDriving) {
					if (!soundMotor.isPlaying) {
						soundMotor.Play();
					}
                    soundMotor.pitch= Mathf.Clamp(rb.velocity.magnitude / pitchDivider, 1f, maxPitch);
                }
            }
	}

    void OnTriggerEnter(Collider collider) {
        if (isActive){
            // mag is this car's rigidbody speed from the last physics step. Zombies take damage
            // above 8; a player's car collider needs more than 16 and the local drive state
            // driving.
            if (collider.gameObject.tag == "zombie" && mag > 8 ) {
                DamageMan.instance.hit("carHit", "buggy", 5550, collider.gameObject.transform.position, PhotonNetwork.player.ID, "player", collider.gameObject, collider.gameObject.transform.position, Vector3.zero, mag);
            }
		    if (collider.gameObject.name == "playerCarCollider" && GameManager.instance.currentDriveState == "driving") {
			    // The damage target is the parent of the playerCarCollider object, not the
			    // collider itself.
			    GameObject attacker = collider.transform.parent.gameObject;
			    print("car enter trigger of player "+attacker.name+" with mag of "+mag);
			    if (mag > 16) {
				    DamageMan.instance.hit("carHit", "buggy", 5550, attacker.transform.position, PhotonNetwork.player.ID, "player", attacker, attacker.transform.position, Vector3.zero, mag);
			    }			
		    }
        }
		
    }
    void OnCollisionEnter(Collision col) {
        if (isActive)
        {
        }
    }
		
	public void activate () {
		// Cancelling tweens first stops a fade left running by an earlier deactivate from lowering
		// the volume after reactivation.
		LeanTween.cancel(gameObject);
		soundMotor.volume = maxMotorVol;
		soundMotor.Play();
		isActive = true;
		leftSmoke.Play();
	  }
		
	  public void deactivate () {
		isActive = false;
		// LeanTween calls fadeOutMotor by name, passing values from 1 down to 0 over 3 seconds.
		LeanTween.value(gameObject, "fadeOutMotor",1.0f,0.0f,3f);
		leftSmoke.Stop();
		setLights("off");
	  }

    void fadeOutMotor(float vol)
    {
		soundMotor.volume = vol;
    }
	
	public void setLights(string onoff) {
	  // Any string other than on turns the lights off.
	  if (onoff=="on"){
		lights.SetActive(true);  
	  } else {
		lights.SetActive(false);
	  }
    }
	
	public void playNofuel() {
		if (!soundNofuel.isPlaying) {
			soundNofuel.Play();
		}
	}
}
