/*
 * Drives the avatar this client controls on each frame. Update first runs survival bookkeeping:
 * energy drains, food turns into energy and health, and an empty food store starves the player. It
 * then sends HUD joystick input either to on-foot movement or to VehicleMan, depending on the
 * string playerState. On foot, moveplayer turns stick values into animations, energy costs,
 * footstep audio, turning, jumping and capped gravity, and ends in one CharacterController.Move.
 * LateUpdate then applies the stored pitch to the spine and camera-holder bones. Attacks and
 * recoil are flag handshakes: clickAttackButton or recoil raise flags, and moveplayer starts the
 * animation and clears the flags once that animation's state is disabled again.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

public class LocalPlayerMove : MonoBehaviour
{
	public GameObject spineRotateBone;
	public GameObject spineCameraHolderThird;
	public GameObject spineCameraHolderFirst;
	/// <summary>
	/// Set in Start only on the copy this client owns, or on any copy in offline mode; OnDestroy
	/// clears it only if it still points at this component.
	/// </summary>
	public static LocalPlayerMove Instance { get; private set; }
	/// <summary>
	/// Time.time before which another jump is refused; each jump sets it to now plus bunnyHopDelay,
	/// so with 1.0 a second jump needs a full second after takeoff.
	/// </summary>
	public float bunnyHopDelayCount;
	public float bunnyHopDelay = 1.0f;
	public float spineRotateLowerLimit = -70.0f;
	public float spineRotateUpperLimit = 70.0f;
	float delayTime = 0;
	/// <summary>
	/// Static, so shared by every instance; Start derives walkBackSpeed and strafeSpeed from
	/// walkSpeed once, so later changes to walkSpeed don't reach them.
	/// </summary>
	public static float walkSpeed = 4.0f;
	public static float runSpeed = 6.0f;
	bool isRunning = false;
	/// <summary>
	/// Downward speed taken from moveDirection.y each frame; reset to zero on grounded frames and
	/// capped in moveplayer.
	/// </summary>
	float accumulativeGravity = 0;
	/// <summary>
	/// With 0.1, holding full throttle for 10 seconds fills fueluse to 1 and costs one fuel unit.
	/// </summary>
	private float defuelRate = 0.1f;
	public bool holdingRifle = false;
	public bool punchingLeft = false;
	public bool punchingRight = false;
	public bool meleeAttack = false;

	/// <summary>
	/// Index into VehicleMan.instance.cars used by the driving branch; -1 on foot, so it must hold
	/// a valid index before playerState becomes "driving".
	/// </summary>
	public int carNumber = -1;
	private Vector3 move = Vector3.zero;

	/// <summary>
	/// Pose published each frame: this transform on foot, the car's while driving, zero and
	/// identity as a passenger.
	/// </summary>
	public Vector3 mypos;
	public Quaternion myrot;

    public string holdItemName = string.Empty;
    public string holdItemGroup = string.Empty;
    public string holdItemType = string.Empty;
	public string holdItemGO = string.Empty;
	
	/// <summary>
	/// One of "punch", "melee" or "gun", set by setHoldItem; picks the branch taken in
	/// clickAttackButton and moveplayer.
	/// </summary>
	public string attackType = "punch";

	public bool startJump;
	public bool underground = false;
	/// <summary>
	/// Local position the first-person camera snaps to when the jump bob tween chain ends.
	/// </summary>
	public Vector3 fpsCamJumpReturn = Vector3.zero;
	
	/// <summary>
	/// Second stage of the attack handshake: false means the animation has yet to be started, true
	/// means it was started and the next disabled check ends the attack.
	/// </summary>
	public bool startedPunchingLeft = false;
	public bool startedPunchingRight = false;
	public bool startedMeleeAttack = false;
	public GameObject leftHandTrigger;
	public GameObject rightHandTrigger;
	/// <summary>
	/// Static factor applied to every energy cost in this class.
	/// </summary>
	public static float energyLossMultipler = 1.0f;
	public float timeRecoil = 1.0f;
	
	/// <summary>
	/// Stick values forwarded to VehicleMan.setInputs while driving; the walking and passenger
	/// branches zero some or all of them.
	/// </summary>
	public float myleftvert = 0f;
	public float mylefthorz = 0f;
	public float myrighthorz = 0f;
	public float myrightvert =  0f;
	
	bool jumping = false;
	public bool attacking = false;

	bool playRecoil = false;
	bool playingRecoil = false;
	public float gravity = 1.0f;
	public float speed = 10.0f;
	public float turnSpeed = 100.0f;
	public float jumpSpeed = 200.0f;
	public float crouchSpeed = 50f;
	// 0 = walking
	// 1 = driving
	public int pstate = 0;
	/// <summary>
	/// Values are "init", then "walking" once GameManager.state is "playing", "driving" or the
	/// passenger string via getincar, and "dead" via die; pstate mirrors it as 0 on foot, 1 driving
	/// and 2 for any other getincar state.
	/// </summary>
	public string playerState = string.Empty;
	public List<GameObject>underWaterEffects = new List<GameObject>();
	
	float timeRecoilCount = 0;
	private RaycastHit hitInfo = new RaycastHit();
	private float moveforwardreverse;
	private float turnleftright;
	private float lookupdown;
	private float strafeleftright;
	
	private CharacterController cc;
	private Vector3 moveDirection;
	/// <summary>
	/// Wanted controller state, applied at the top of Update; getincar sets it and getoutcar clears
	/// it.
	/// </summary>
	private bool disableCC = false;
	public float lookSpeed = 100.0f;
	/// <summary>
	/// Base-layer and upper-body-layer animation names; animate sends both to PlayerAnimations on
	/// every call.
	/// </summary>
	public string animlayer1 = "idle";
	public string animlayer2 = string.Empty;
	private float walkBackSpeed;
	private float strafeSpeed;
	
	PlayerAnimations pa;
	Transform tr;
	
	/// <summary>
	/// Pitch accumulated from look input and clamped to the spine limits; currentXRotation is the
	/// copy LateUpdate applies.
	/// </summary>
	public float xRotation = 0f;
	public float currentXRotation = 0f;
	/// <summary>
	/// Look-input scale: 0.05 while the scope view is active, so aiming turns at 5% of normal rate.
	/// </summary>
	float slowdown = 1;
	
	float fueluse = 0;
	/// <summary>
	/// Set each frame by an upward raycast; halves move and turn speed, caps gravity lower and adds
	/// energy drain.
	/// </summary>
	bool underWater = false;

	public AudioSource walkSound;
	public AudioSource runSound;
	public PhotonView PView;
	
	void Start()
	{
		// With the default walkSpeed of 4, backward and strafe speeds both become 2.
		walkBackSpeed = walkSpeed * 0.5f;
		strafeSpeed = walkSpeed * 0.5f;
		tr = transform;
		cc = GetComponent<CharacterController>();
		pa = GetComponent<PlayerAnimations>();
		playerState = "init";
		animlayer2 = string.Empty;
		pstate = 0;
		PView = GetComponent<PhotonView>();
		
		// Only the owner's copy becomes Instance, so remote players' avatars never take it over.
		if(PhotonNetwork.offlineMode == true)
		{
			Instance = this;
		}
		else if(PhotonNetwork.player.ID == GetComponent<PhotonView>().ownerId)
		{
			Instance = this;
		}
		
		FirebaseAnalytics.LogEvent("event_spawn");
		// Voice detection and transmission start switched off for every spawned copy.
		GetComponent<PhotonVoiceRecorder>().Detect = false;
		GetComponent<PhotonVoiceRecorder>().Transmit = false;
	}
	
    void OnDestroy()
    {
        // The check keeps a destroyed copy from clearing an Instance that points at a different
        // copy.
        if (this == Instance)
        {
            Instance = null;
        }
    }
    
	void Update()
	{

		// The enabled flag is written only when it differs from disableCC, so the controller is
		// toggled once per change.
		if(disableCC == true)
		{
			if(cc.enabled == true)
			{
				cc.enabled = false;
			}
		}
		else
		{
			if(cc.enabled == false)
			{
				cc.enabled = true;
			}
		}

		if(playerState != "dead")
		{

			// The ray starts 1.3 units above the transform and casts 100 units upward against
			// layers 3 and 4; any hit overhead counts as being underwater.
			Ray uwRay = new Ray(transform.position + (Vector3.up * 1.3f), Vector3.up);
			underWater = Physics.Raycast(uwRay, 100f, ((1 << 3) | (1 << 4)));
			foreach(GameObject go in GameManager.instance.underWaterEffects)
			{
				go.SetActive(underWater);
			}

			// Base drain is 0.03 energy per second, plus 1.5 per second underwater, both scaled by
			// energyLossMultipler.
			PlayerManager.instance.energy -= 0.03f * Time.deltaTime * energyLossMultipler;
			if(underWater == true)
			{
				PlayerManager.instance.energy -= 1.5f * Time.deltaTime * energyLossMultipler;
			}
			// Below 50 energy, food refills energy at up to 0.5 per second, costing a quarter as
			// much food; at dt 0.02 that is +0.01 energy and -0.0025 food per frame.
			if(PlayerManager.instance.food > 0 && PlayerManager.instance.energy < 50)
			{
				float eaten = 50 - PlayerManager.instance.energy;
				eaten = Mathf.Clamp(eaten, 0, 0.5f * Time.deltaTime);
				PlayerManager.instance.energy += eaten;
				PlayerManager.instance.food -= eaten * 0.25f;
			}
			// Health gains ten times the capped amount while food loses half of it, so at most 1
			// health per second costs 0.05 food per second.
			if(PlayerManager.instance.food > 0 && PlayerManager.instance.health < 1000)
			{
				float eaten = 1000 - PlayerManager.instance.health;
				eaten = Mathf.Clamp(eaten, 0, 0.1f * Time.deltaTime);
				PlayerManager.instance.health += 10 * eaten ;
				PlayerManager.instance.food -= eaten * 0.5f;
			}
			// With no food, food is clamped at zero and health drops 5 per second; once it reaches
			// zero, die and killPlayer are both called.
			if(PlayerManager.instance.food <= 0)
			{
				PlayerManager.instance.food = 0;
				PlayerManager.instance.health -= 5 * Time.deltaTime;
				if(PlayerManager.instance.health <= 0)
				{
					GameManager.instance.die("HUNGER");
					PlayerManager.instance.killPlayer();
				}
			}
			PlayerManager.instance.showHudHealth();
		}
		else
		{
			// While dead, every underwater effect is hidden.
			foreach(GameObject go in GameManager.instance.underWaterEffects)
			{
				go.SetActive(false);
			}
		}
		// Energy and food are copied to the aa.instance fields on every frame, dead or alive.
		aa.instance.ppgoenergy = PlayerManager.instance.energy;
		aa.instance.ppgofood = PlayerManager.instance.food;

		if(UI_PlayerHUD.I != null)
		{
			// When ppswapcontrols is 1, movement reads lookPad and looking reads movePad.
			UI_DPad Joystick = aa.instance.ppswapcontrols == 1 ? UI_PlayerHUD.I.lookPad : UI_PlayerHUD.I.movePad;
			UI_DPad LookPad = aa.instance.ppswapcontrols == 1 ? UI_PlayerHUD.I.movePad : UI_PlayerHUD.I.lookPad;
			if(playerState == "walking")
			{
				if(UI_PlayerHUD.I.ScopeView.activeInHierarchy)
				{
					slowdown = 0.05f;
				}
				else
				{
					slowdown = 1f;
				}
				
                strafeleftright = Joystick.Value.x;
                moveforwardreverse = Joystick.Value.y;
                // Strong sideways input with weak forward input becomes pure strafe: (0.8, 0.3)
                // moves as (0.8, 0).
                if(Mathf.Abs(strafeleftright) > 0.5f && Mathf.Abs(moveforwardreverse) < 0.5f)
                {
                    moveforwardreverse = 0;
                }
                turnleftright = LookPad.Value.x * slowdown;
                // Stick up gives a negative lookupdown value.
                lookupdown = -LookPad.Value.y * slowdown;
                moveplayer();
				mypos = tr.position;
				myrot = tr.rotation;
				// On foot, the driving stick values are zeroed and pstate and carNumber are forced
				// back to walking values each frame.
				myleftvert = 0.0f;
				myrighthorz = 0.0f;
				pstate =  0;
				carNumber = -1;
				
            }
			else if(playerState == "driving")
			{
				myleftvert = Joystick.Value.y;
				mylefthorz = Joystick.Value.x;
				myrightvert = LookPad.Value.y;
				myrighthorz = LookPad.Value.x;
				// With no fuel, throttle is dropped and the no-fuel sound is requested on every
				// frame it is held; steering still passes through.
				if (aa.instance.ppfuel <= 0 && myleftvert != 0f)
				{
					myleftvert = 0f;
					VehicleMan.instance.nofuelSound(carNumber);
				}
				VehicleMan.instance.setInputs(myleftvert, mylefthorz, myrightvert, myrighthorz, carNumber);
				mypos = VehicleMan.instance.cars[carNumber].transform.position;
				myrot = VehicleMan.instance.cars[carNumber].transform.rotation;
				if(myleftvert != 0.0f)
				{
					if(aa.instance.ppfuel > 0)
					{
						// Fuel is used only while throttle is non-zero: |throttle| 0.5 at rate 0.1
						// takes 20 seconds per unit, then the count is saved and the HUD
						// refreshed.
						fueluse += Mathf.Abs(myleftvert) * Time.deltaTime * defuelRate;
						if(fueluse >= 1.0f)
						{
							fueluse = 0.0f;
							aa.instance.ppfuel--;
							if(aa.instance.ppfuel <= 0)
							{
								aa.instance.ppfuel = 0;
							}
							aa.instance.savePlayerPrefs();
							UI_PlayerHUD.I.UpdateStateDisplay(UI_PlayerHUD.I.currentPlayerState);
						}
					}
				}
			}
			else if(playerState == "passenger")
			{
				myleftvert = 0.0f;
				mylefthorz = 0.0f;
				myrighthorz = 0.0f;
				myrightvert = 0.0f;
				mypos = Vector3.zero;
				myrot = Quaternion.identity;
			}
			else if(playerState == "init" && GameManager.instance.state == "playing")
			{
				// Leftover input is cleared before the switch, so walking starts from rest on the
				// next frame.
				resetInputs();
				playerState = "walking";
			}
		}
	}

	void resetInputs()
	{
		moveforwardreverse = 0f;
		strafeleftright = 0f;
		lookupdown = 0f;
		turnleftright = 0f;
	}
	/// <summary>
	/// Runs after the animation update so these rotations replace the animated pose: the spine bone
	/// turns about its local Y axis, the camera holders about their local X axis.
	/// </summary>
	void LateUpdate () //move spine
	{
		if(playerState == "walking")
		{
			spineRotateBone.transform.localRotation = Quaternion.Euler(0, currentXRotation, 0);
			spineCameraHolderThird.transform.localRotation = Quaternion.Euler(currentXRotation, 0, 0);
			spineCameraHolderFirst.transform.localRotation = Quaternion.Euler(currentXRotation, 0, 0);
		}
	}

	void animate(string ta)
	{
		// These names go to the upper-body layer and the rest replace the base layer, so a punch
		// can play over a walk.
		if(ta == "holdRifle" || ta == "upperBodyIdle"  || ta == "punchLeft" || ta == "punchRight" || ta == "hit" || ta == "recoil" || ta == "holdRifleLow")
		{
			animlayer2 = ta;
		}
		else
		{
			animlayer1 = ta;
		}
		pa.setAnimState(animlayer1, animlayer2);
	}
	void stopanimate(string theanimation)
	{
		pa.stopanimate(theanimation);
	}
	/// <summary>
	/// Ignored while an attack is running; a refused attack clears attacking at once so the next
	/// press is tried again.
	/// </summary>
	public void clickAttackButton()
	{
		if(attacking == false)
		{
			attacking = true;
			if(attackType == "punch")
			{
				if(PlayerManager.instance.energy < 2 || UI_PlayerHUD.I.isRecovering)
				{
					attacking = false;
					UI_PlayerHUD.I.StartCoroutine("ShowNotEnoughEnergy");
				}
				else
				{
					PlayerManager.instance.energy -= 0.4f * energyLossMultipler;
					// Random.Range with ints excludes 100, so ran is 1 to 99; 59 of those 99
					// values choose the left punch.
					int ran = Random.Range(1, 100);
					if(ran > 40)
					{
						punchingLeft = true;
					}
					else
					{
						punchingRight = true;
					}
				}
			}

			if(attackType == "melee")
			{
				if(PlayerManager.instance.energy < 3 || UI_PlayerHUD.I.isRecovering)
				{
					attacking = false;
					UI_PlayerHUD.I.StartCoroutine("ShowNotEnoughEnergy");
				}
				else
				{
					// Melee takes 0.8 energy here and 0.7 more when moveplayer starts the hit
					// animation.
					PlayerManager.instance.energy -= 0.8f * energyLossMultipler;
					meleeAttack = true;
					SoundManager.instance.playSound("meleeSwing", transform.position, UnityEngine.Random.Range(0.7f, 1.1f), UnityEngine.Random.Range(0.3f, 0.6f));
				}
			}
		}
		else
		{
		}
	}

	void dd(string msg)
	{
	}
	/// <summary>
	/// Maps an item group to attackType and the rifle flag, then passes the item on to GameManager;
	/// clears attacking so a switch mid-attack leaves no attack pending.
	/// </summary>
	public void setHoldItem(string itemName, string itemGroup, string itemType)
	{
		holdItemName = itemName;
		holdItemGroup = itemGroup;
		holdItemType = itemType;
		attacking = false;
		// Any group starting with "hand-gun" is set to gun and returns here, before the switch.
		if(holdItemGroup != string.Empty && holdItemGroup.StartsWith("hand-gun"))
		{
			attackType = "gun";
			setHoldRifleOn();
			GameManager.instance.setHoldItem(itemName, itemGroup);
			return;
		}
		else if(holdItemGroup.Contains("reso"))
		{
			attackType = "punch";
			setHoldRifleOff();
		}
		// Empty and "none" give bare-handed punching; the listed hand tools give melee.
		switch(holdItemGroup)
		{
			case "":
			{
				attackType = "punch";
				setHoldRifleOff();
			}
			break;
			case "none":
			{
				attackType = "punch";
				setHoldRifleOff();
			}
			break;
			case "hand-gunm24":
			{
				attackType = "gun";
				setHoldRifleOn();
			}
			break;
			case "hand-gunm24nskull":
			{
				attackType = "gun";
				setHoldRifleOn();
			}
			break;
			case "hand-gunm24electrovibe":
			{
				attackType = "gun";
				setHoldRifleOn();
			}
			break;
			case "hand-gunm24sweetleaf":
			{
				attackType = "gun";
				setHoldRifleOn();
			}
			break;
			case "hand-guncarbine":
			{
				attackType = "gun";
				setHoldRifleOn();
			}
			break;
			case "hand-guncarbinemg":
			{
				attackType = "gun";
				setHoldRifleOn();
			}
			break;
			case "hand-gunautosniper":
			{
				attackType = "gun";
				setHoldRifleOn();
			}
			break;
			case "hand-gunnew":
			{
				attackType = "gun";
				setHoldRifleOn();
			}
			break;
			case "hand-gunak47":
			{
				attackType = "gun";
				setHoldRifleOn();
			}
			break;
			case "hand-hatchet":
			{
				attackType = "melee";
				setHoldRifleOff();
			}
			break;
			case "hand-pickaxe":
			{
				attackType = "melee";
				setHoldRifleOff();
			}
			break;
			case "hand-pipe":
			{
				attackType = "melee";
				setHoldRifleOff();
			}
			break;
			case "hand-wrench":
			{
				attackType = "melee";
				setHoldRifleOff();
			}
			break;
			case "hand-crowbar":
			{
				attackType = "melee";
				setHoldRifleOff();
			}
			break;
			case "hand-machete":
			{
				attackType = "melee";
				setHoldRifleOff();
			}
			break;
			case "hand-rollingpin":
			{
				attackType = "melee";
				setHoldRifleOff();
			}
			break;
			// Groups not listed keep the previous attackType and rifle flag.
			default:
			break;
		}
		GameManager.instance.setHoldItem(itemName, itemGroup);
	}
	public void setHoldRifleOn()
	{
		holdingRifle = true;
	}
	/// <summary>
	/// Also clears the upper-body layer name, which setHoldRifleOn leaves as it is.
	/// </summary>
	public void setHoldRifleOff()
	{
		holdingRifle = false;
		animlayer2 = string.Empty;
	}
    public void recoil() //when firing
    {
        // Starts the recoil handshake in moveplayer; timeRecoilCount ends it after timeRecoil
        // seconds even if the animation keeps running.
        playRecoil = true;
        playingRecoil = false;
        timeRecoilCount = Time.time + timeRecoil;
    }
	public void die()
	{
		if (runSound.isPlaying) runSound.Stop();
		if (walkSound.isPlaying) walkSound.Stop();
		// Update's survival code and moveplayer run only for other states, so this stops both.
		playerState = "dead";
	}
	
	public bool isPlayingPunchLeft()
	{
		// True only when PlayerAnimations is present and the punch-left state is enabled.
		if(pa)
		{
			if(pa.playerAnimations[pa.punchLeftAnimation.name].enabled)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}
	
	public bool isPlayingPunchRight()
	{
		if(pa && pa.playerAnimations != null)
		{
			if(pa.playerAnimations[pa.punchRightAnimation.name].enabled)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}
	
	public void getincar(string thestate)
	{
		// The given string becomes playerState; only "driving" gives pstate 1, any other value
		// gives 2.
		playerState = thestate;
		if(playerState == "driving")
		{
			pstate = 1;
		}
		else
		{
			pstate = 2;
		}
		disableCC = true;

		if(pstate == 1)
		{
			// Clearing the held item also resets attackType to punch and turns the rifle flag off.
			setHoldItem(string.Empty, string.Empty, string.Empty);
			setHoldRifleOff();
			stopanimate("holdRifle");
			stopanimate("holdRifleLow");
			animate("drivecar");
		}
		else
		{
			setHoldItem(string.Empty, string.Empty, string.Empty);
			animate("passenger");
		}
	}
	public void getoutcar()
	{
		// Returns to walking and restores the controller through disableCC on the next Update.
		playerState = "walking";
		pstate = 0;
		carNumber = -1;
		disableCC = false;
		animate("idlenofade");
	}

	public void clickJumpButton()
	{
		// Refused below 1 energy or while recovering, leaving startJump as it was.
		if(PlayerManager.instance.energy < 1 || UI_PlayerHUD.I.isRecovering)
		{
			UI_PlayerHUD.I.StartCoroutine("ShowNotEnoughEnergy");
		}
		else
		{
			// The cost is charged once per queued jump, so extra taps before landing cost nothing.
			if(jumping == false && startJump == false)
			{
				PlayerManager.instance.energy -= 0.5f * energyLossMultipler;
			}
			startJump = true;
		}
		
	}
    private void moveplayer()
    {
		animlayer1 = string.Empty;
        // animlayer1 is cleared before the early returns, so a frame with animations not yet ready
        // sends no base-layer name.
        if (playerState != "walking") return;
		if(pa.animationsReady == false) return;
		// Per attack: on the first frame the flag is set and the animation is not enabled, it is
		// started; once its state is disabled again, it is stopped and every flag is cleared.
		if(attacking == true)
		{
			if(attackType == "punch")
			{
				if(punchingLeft == true && pa.playerAnimations[pa.punchLeftAnimation.name].enabled == false)
				{
					if(startedPunchingLeft == true)
					{
						SoundManager.instance.playSound("meleeSwing", transform.position);
						startedPunchingLeft = false;
						punchingLeft = false;
						stopanimate("punchLeft");
						attacking = false;
					}
					else
					{
						SoundManager.instance.playSound("meleeSwing", transform.position);
						startedPunchingLeft = true;
						animate("punchLeft");
					}
				}
				if(punchingRight == true && pa.playerAnimations[pa.punchRightAnimation.name].enabled == false)
				{

					if(startedPunchingRight == true)
					{
						SoundManager.instance.playSound("meleeSwing", transform.position);
						startedPunchingRight = false;
						punchingRight = false;
						stopanimate("punchRight");
						attacking = false;
						
					}
					else
					{
						SoundManager.instance.playSound("meleeSwing", transform.position);
						animate("punchRight");
						startedPunchingRight = true;
					}
				}
			}

			if(attackType == "melee")
			{
				if(meleeAttack == true && pa.playerAnimations[pa.hitAnimation.name].enabled == false)
				{
					if(startedMeleeAttack == true)
					{
						startedMeleeAttack = false;
						meleeAttack = false;
						attacking = false;
						stopanimate("hit");
					}
					else
					{
						animate("hit");
						startedMeleeAttack = true;
						PlayerManager.instance.energy -= 0.7f * energyLossMultipler;
					}
				}
			}

			if(attackType == "gun")
			{
			}

		}
		else
		{
			if(holdingRifle == false)
			{
				animlayer2 = string.Empty;
			}
		}
		// Default speed scales runSpeed by the stick, and the vector is scaled by the stick again:
		// 0.5 forward gives 6 × 0.5 = 3, then 0.5 × 3 = 1.5 units per second.
		speed = runSpeed * moveforwardreverse;
        // Turning in place plays a turn animation and silences footsteps.
        if (moveforwardreverse == 0f && strafeleftright == 0f && turnleftright != 0f)
        {
            //Play turning
            if (turnleftright > 0f)
            {
                //Play turn left animation
				if(jumping == false)
				{
					animate("turnleft");
				}
            }
            else
            {
                //Play turn right animation
				if(jumping == false)
				{
					animate("turnright");
				}
            }
			if (runSound.isPlaying) runSound.Stop();
			if (walkSound.isPlaying) walkSound.Stop();
        }
		else if(moveforwardreverse > 0f)
        {
			if(jumping == false)
			{
				// Above 0.75 forward counts as running; with too little energy the player walks at
				// 0.6 × runSpeed (3.6 units per second at full stick) and sees the energy warning.
				if(moveforwardreverse > 0.75f) //run
				{
					if(PlayerManager.instance.energy < 2 || UI_PlayerHUD.I.isRecovering)
					{
						UI_PlayerHUD.I.StartCoroutine("ShowNotEnoughEnergy");
						PlayerManager.instance.energy -= Time.deltaTime * 0.08f * energyLossMultipler;
						if(holdingRifle == true)
						{
							PlayerManager.instance.energy -= Time.deltaTime * 0.04f * energyLossMultipler;
						}
						animate("walk");
						playerState = "walking";
						speed = runSpeed * 0.6f;
					}
					else
					{
						if (!runSound.isPlaying) runSound.Play();
						if (walkSound.isPlaying) walkSound.Stop();
						animate("run");
						PlayerManager.instance.energy -= Time.deltaTime * 0.6f * energyLossMultipler;
						if(holdingRifle == true)
						{
							PlayerManager.instance.energy -= Time.deltaTime * 0.3f * energyLossMultipler;
						}
					}
				}
				else
				{
					PlayerManager.instance.energy -= Time.deltaTime * 0.08f * energyLossMultipler;
					if(holdingRifle == true)
					{
						PlayerManager.instance.energy -= Time.deltaTime * 0.04f * energyLossMultipler;
					}
					if (runSound.isPlaying) runSound.Stop();
					if (!walkSound.isPlaying) walkSound.Play();
					animate("walk");
				}
			}
			else
			{
				// In the air, forward speed uses the full runSpeed and footsteps stop.
				speed = runSpeed;
				if (runSound.isPlaying) runSound.Stop();
				if (walkSound.isPlaying) walkSound.Stop();
			}
		}
		else if(moveforwardreverse < 0f)
        {
			// Moving backward uses walkBackSpeed, so full reverse is 2 units per second.
			speed = walkBackSpeed; 
			if(jumping == false)
			{
				animate("walkback");
				PlayerManager.instance.energy -= Time.deltaTime * 0.1f * energyLossMultipler;
			}
			if (runSound.isPlaying) runSound.Stop();
            if (!walkSound.isPlaying) walkSound.Play();
		}
		else if(strafeleftright > 0f)
        {
            //Play strafe right animation
			speed = strafeSpeed;
			if(jumping == false)
			{
				animate("straferight");
				PlayerManager.instance.energy -= Time.deltaTime * 0.1f * energyLossMultipler;
			}
			if (runSound.isPlaying) runSound.Stop();
			if (!walkSound.isPlaying) walkSound.Play();
		}
		else if(strafeleftright < 0f)
        {
            
			//Play strafe left animation
			speed = strafeSpeed;
			if(jumping == false)
			{
				animate("strafeleft");
				PlayerManager.instance.energy -= Time.deltaTime * 0.1f * energyLossMultipler;
			}
			if (runSound.isPlaying) runSound.Stop();
			if (!walkSound.isPlaying) walkSound.Play();
		}
		else
        {
			if(jumping == false)
			{
				animate("idle");
			}
			if (runSound.isPlaying) runSound.Stop();
			if (walkSound.isPlaying) walkSound.Stop();
        }

		//shooting recoil
		if(holdingRifle == true)
		{
			// The recoil handshake starts the animation when it is not playing and ends when it
			// stops or timeRecoilCount passes, then returns the upper body to holdRifle or
			// holdRifleLow.
			if(playRecoil == true)
			{
				if(pa.playerAnimations[pa.recoilAnimation.name].enabled == false)
				{
					if(playingRecoil == true)
					{
						playingRecoil = false;
						playRecoil = false;
						stopanimate("recoil");
					}
					else
					{
						animate("recoil");
						playingRecoil = true;
					}
				}
				else
				{
					if(Time.time > timeRecoilCount)
					{
						playingRecoil = false;
						playRecoil = false;
						stopanimate("recoil");
						if(isRunning == true)
						{
							animate("holdRifleLow");
						}
						else
						{
							animate("holdRifle");
						}
					}
				}
			}
			else
			{
				stopanimate("recoil");
				if(isRunning == true)
				{
					animate("holdRifleLow");
				}
				else
				{
					animate("holdRifle");
				}
			}
		}
		// Sensitivity 1 to 3 picks the turn and look speeds; any other value keeps the last
		// speeds.
		if(aa.instance.ppsens == 1)
		{
			turnSpeed = 50;
			lookSpeed = 50;
		}
		else if(aa.instance.ppsens == 2)
		{
			turnSpeed = 90;
			lookSpeed = 80;
		}
		else if(aa.instance.ppsens == 3)
		{
			turnSpeed = 170;
			lookSpeed = 150;
		}
		float currentTurnSpeed = turnSpeed * (underWater == true ? 0.5f : 1f);
		float currentSpeed = speed * (underWater == true ? 0.5f : 1f);
		// Example: lookupdown 1, lookSpeed 80 and dt 0.02 add 1.6 degrees, clamped to the -70 to
		// 70 range.
		xRotation += lookupdown * Time.deltaTime * lookSpeed;
		xRotation = Mathf.Clamp(xRotation, spineRotateLowerLimit, spineRotateUpperLimit);
		currentXRotation = xRotation;
		tr.Rotate(0, turnleftright * currentTurnSpeed * Time.deltaTime, 0);
		// The y part carries over from the last frame, so jump speed lasts across frames while
		// gravity wears it down.
		moveDirection = new Vector3(strafeleftright * currentSpeed, moveDirection.y, moveforwardreverse * currentSpeed);
		moveDirection = tr.TransformDirection(moveDirection);
		// In the air, a terrain raycast of up to 3500 units measures height: over 2 plays the jump
		// animation, and over 80, or a y above 200, snaps the player to 1 unit above the hit.
		if(cc.isGrounded == false)
		{
			hitInfo = new RaycastHit();
			LayerMask terrMask = 1 << LayerMask.NameToLayer("terrain");
			if (Physics.Raycast(new Ray(tr.position, Vector3.down), out hitInfo, 3500, terrMask))
			{
				float distanceToGround = Vector3.Distance(tr.position, hitInfo.point);

				if (distanceToGround > 2f)
				{
					animate("jump");
					if(distanceToGround > 80 || tr.position.y > 200)
					{
						tr.position = new Vector3(tr.position.x, hitInfo.point.y + 1, tr.position.z);
					}
				}
			}
			else
			{
				underground = true;
			}
			//fix fall through from ground
			if (tr.position.y < -65) //could fall through here
			{
				// Below y -65 the player is put back at y 2.
				tr.position = new Vector3(tr.position.x, 2, tr.position.z);
			}
		}
		else
		{
			// On the ground, gravity and vertical speed reset and the jump ends.
			accumulativeGravity = 0;
			moveDirection.y = 0;
			jumping = false;
		}
		if(cc.isGrounded)
		{
			// A queued tap or the Jump button jumps only after the bunny-hop delay; startJump is
			// cleared either way, so a tap during the delay is dropped.
			if(startJump == true || Input.GetButton("Jump"))
			{
				if(Time.time > bunnyHopDelayCount)
				{
					bunnyHopDelayCount = Time.time + bunnyHopDelay;
					moveDirection.y = jumpSpeed;
					float camheight = GameManager.instance.cameraFirstPerson.transform.position.y;
					// The first-person camera rises 1.5 units over 0.3 seconds, then moveCamBack
					// brings it down.
					LeanTween.moveY(GameManager.instance.cameraFirstPerson, camheight +  1.5f, 0.3f).setEase(LeanTweenType.easeOutQuad).setOnComplete(moveCamBack);
					animate("jump");
					jumping = true;
				}
			startJump = false;
			}
		}
		// Gravity grows by 9.8 × dt each frame up to 50 × dt, or 4 × dt underwater; at dt 0.02 it
		// reaches its cap of 1.0 on the sixth frame.
		accumulativeGravity += 9.8f * Time.deltaTime;
		if(accumulativeGravity > 50 * Time.deltaTime)
		{
			accumulativeGravity = 50 * Time.deltaTime;
		}
		if(underWater == true && accumulativeGravity > 4 * Time.deltaTime)
		{
			accumulativeGravity = 4 * Time.deltaTime;
		}
		moveDirection.y -= accumulativeGravity;
		// moveDirection is in units per second, so it is scaled by the frame time here.
		cc.Move(moveDirection * Time.deltaTime);
    }
	void moveCamBack()
	{
		float camheight = GameManager.instance.cameraFirstPerson.transform.position.y;
		// Drops 1.6 units over 0.7 seconds, then moveCamBack2 snaps the camera to
		// fpsCamJumpReturn, cancelling any leftover tween offset.
		LeanTween.moveY(GameManager.instance.cameraFirstPerson, camheight - 1.6f, 0.7f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(moveCamBack2);
	}
	void moveCamBack2()
	{
		GameManager.instance.cameraFirstPerson.transform.localPosition = fpsCamJumpReturn;
	}
	/// <summary>
	/// Zeroes local stick values, GameManager's stick fields and the carried velocity, so no input
	/// or momentum remains from before.
	/// </summary>
	public void clearStart()
	{
		moveforwardreverse = 0f;
		strafeleftright = 0f;
		lookupdown = 0f;
		turnleftright = 0f;
		GameManager.instance.lefthorz = 0f;
		GameManager.instance.leftvert = 0f;
		GameManager.instance.righthorz = 0f;
		GameManager.instance.rightvert = 0f;
		moveDirection = Vector3.zero;
		delayTime = Time.time + 0.1f;
	}
}
