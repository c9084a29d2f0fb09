/*
 * Drives a legacy Animation component on the player model by string state names. Start waits
 * briefly, then sets wrap modes, speeds and layers for the clips and sets animationsReady.
 * Whole-body motion goes on layer 1, and upper-body overlays go on layer 2, limited to
 * topSpineBone. setAnimState takes a base state and an optional overlay. animate maps each name to
 * a clip and crossfades, blends or plays it, while stopanimate halts clips by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerAnimations : MonoBehaviour
{
    public Transform playerModel;
    public Transform topSpineBone;

    /// <summary>
    /// Each clip's name is the key into the states of playerModel's Animation component, where
    /// initPlayerAnimations configures them.
    /// </summary>
    public AnimationClip idleAnimation;
    public AnimationClip walkAnimation;
    public AnimationClip walkBackAnimation;
    public AnimationClip runAnimation;
    public AnimationClip jumpPoseAnimation;
    public AnimationClip driveCarAnimation;
    public AnimationClip strafeLeftAnimation;
    public AnimationClip strafeRightAnimation;
    public AnimationClip turnLeftAnimation;
    public AnimationClip turnRightAnimation;
    public AnimationClip holdRifleAnimation;
    public AnimationClip holdRifleLowAnimation;
    public AnimationClip holdRifleFastAnimation;
    /// <summary>
    /// initPlayerAnimations never sets a wrap mode, speed or layer for this clip, so it keeps the
    /// component's settings when animate plays it.
    /// </summary>
    public AnimationClip upperBodyIdleAnimation;
	public AnimationClip hitAnimation;
    public AnimationClip proneAnimation;
    public AnimationClip proneHoldRifleAnimation;
    public AnimationClip proneMoveAnimation;

    public AnimationClip crouchMoveAnimation;
    public AnimationClip crouchAnimation;
    
    public AnimationClip gunAimAnimation;
    public AnimationClip punchLeftAnimation;
	public AnimationClip punchRightAnimation;
    public AnimationClip holdRifleDownAnimation;
    public AnimationClip recoilAnimation;

    public AnimationClip recoil2Animation;
    public AnimationClip dieAnimation;

    public AnimationClip passengerAnimation;
    /// <summary>
    /// Stays false until initPlayerAnimations finishes. While it is false, setAnimState returns
    /// without effect, so states requested during the startup delay are dropped.
    /// </summary>
    public bool animationsReady;
	
    /// <summary>
    /// This speed is read only once, inside initPlayerAnimations, so later changes take no effect.
    /// </summary>
    public float walkAnimationSpeed = 1.0f;
    public float runAnimationSpeed = 1.0f;
    public float jumpAnimationSpeed = 1.0f;    // not used anymore
    public float strafeAnimationSpeed = 1.0f;   // not used anymore
    public float punchAnimationSpeed = 1.0f; // not used anymore
    public float swingAnimationSpeed = 1.0f;  // not used anymore

    /// <summary>
    /// Whatever is assigned here is replaced at init by the Animation component on playerModel.
    /// </summary>
    public Animation playerAnimations;
    Animation anim;
    /// <summary>
    /// Holds the last name passed to animate, whether or not it matched a case.
    /// </summary>
    string currentAnimation=string.Empty;

	void Awake ()
	{
	}

	// Use this for initialization
	void Start () 
	{
		// The coroutine is started by name, so startUp can stop it with the string overload of
		// StopCoroutine.
		StartCoroutine("initAnims");

	}

    IEnumerator initAnims()
    {
        dbug("PlayerANimation init anims...");
        // The model's Animation component is not touched until this 0.1 second wait has elapsed.
        yield return new WaitForSeconds(0.1f);

        startUp();
    }

    void startUp()
    {
        StopCoroutine("initAnims");

        initPlayerAnimations();


        // Requests the idle base state with no overlay, which also stops any rifle or recoil
        // overlay that is enabled.
        setAnimState("idle", string.Empty );
    }

    void initPlayerAnimations()
    {
        dbug("PlayerAnimation initPlayerAnimtions()");
        anim = playerModel.GetComponent<Animation>();

        playerAnimations = playerModel.GetComponent<Animation>();

        // ClampForever keeps sampling the last frame of the jump pose until another clip takes
        // over.
        playerAnimations[jumpPoseAnimation.name].wrapMode = WrapMode.ClampForever;

        // Idle runs at half its authored speed.
        playerAnimations[idleAnimation.name].speed = 0.5f;

		playerAnimations [idleAnimation.name].wrapMode = WrapMode.Loop;
		playerAnimations [walkAnimation.name].wrapMode = WrapMode.Loop;
		playerAnimations [walkBackAnimation.name].wrapMode = WrapMode.Loop;
		playerAnimations [driveCarAnimation.name].wrapMode = WrapMode.Loop;

        playerAnimations[passengerAnimation.name].wrapMode = WrapMode.Loop;

        playerAnimations[proneAnimation.name].wrapMode = WrapMode.Loop;
        playerAnimations[proneMoveAnimation.name].wrapMode = WrapMode.Loop;

        playerAnimations[crouchAnimation.name].wrapMode = WrapMode.Loop;
        playerAnimations[crouchMoveAnimation.name].wrapMode = WrapMode.Loop;

        playerAnimations[strafeLeftAnimation.name].wrapMode = WrapMode.Loop;
		playerAnimations [strafeRightAnimation.name].wrapMode = WrapMode.Loop;
		playerAnimations [turnLeftAnimation.name].wrapMode = WrapMode.Loop;
		playerAnimations [turnRightAnimation.name].wrapMode = WrapMode.Loop;
        playerAnimations[holdRifleAnimation.name].wrapMode = WrapMode.Loop;

        playerAnimations[holdRifleLowAnimation.name].wrapMode = WrapMode.Loop;
        playerAnimations[holdRifleFastAnimation.name].wrapMode = WrapMode.Loop;

        // PingPong plays these clips forward, then backward, over and over.
        playerAnimations[proneHoldRifleAnimation.name].wrapMode = WrapMode.PingPong;
        playerAnimations[gunAimAnimation.name].wrapMode = WrapMode.PingPong;



        // Once clips stop after a single play, so hit, punch and recoil overlays end by
        // themselves. Die uses ClampForever to stay on its last frame.
        playerAnimations[hitAnimation.name].wrapMode = WrapMode.Once;
		playerAnimations [punchLeftAnimation.name].wrapMode = WrapMode.Once;
		playerAnimations [punchRightAnimation.name].wrapMode = WrapMode.Once;
		// The right punch runs at 1.5 times speed, and the left punch runs at normal speed.
		playerAnimations [punchRightAnimation.name].speed = 1.5f;
        playerAnimations[recoilAnimation.name].wrapMode = WrapMode.Once; 
        playerAnimations[recoil2Animation.name].wrapMode = WrapMode.Once;
        playerAnimations[dieAnimation.name].wrapMode = WrapMode.ClampForever;
      

        playerAnimations[walkAnimation.name].speed = walkAnimationSpeed;
        playerAnimations[runAnimation.name].speed = runAnimationSpeed;

        // Layer 1 carries whole-body locomotion and poses. A default CrossFade fades out the other
        // clips on the same layer only, so layer 2 overlays keep playing across base-state
        // changes.
        playerAnimations[idleAnimation.name].layer = 1;
        playerAnimations[walkAnimation.name].layer = 1;
        playerAnimations[walkBackAnimation.name].layer = 1;
        playerAnimations[turnLeftAnimation.name].layer=1;
        playerAnimations[turnRightAnimation.name].layer=1;
        playerAnimations[strafeLeftAnimation.name].layer = 1;
        playerAnimations[strafeRightAnimation.name].layer = 1;
        playerAnimations[driveCarAnimation.name].layer = 1;

        playerAnimations[passengerAnimation.name].layer = 1;
        
        playerAnimations[jumpPoseAnimation.name].layer = 1;
        playerAnimations[runAnimation.name].layer = 1;
        playerAnimations[proneAnimation.name].layer = 1;
        playerAnimations[proneMoveAnimation.name].layer = 1;
        playerAnimations[crouchAnimation.name].layer = 1;
        playerAnimations[crouchMoveAnimation.name].layer = 1;


        playerAnimations[driveCarAnimation.name].layer=1;
        playerAnimations[dieAnimation.name].layer = 1;

        // Layer 2 sits above layer 1. AddMixingTransform limits these clips to topSpineBone and
        // the bones below it, so the torso and arms can aim or punch while the legs keep walking.
        playerAnimations[punchLeftAnimation.name].layer=2;
		playerAnimations [punchRightAnimation.name].layer = 2;
		playerAnimations [hitAnimation.name].layer = 2;
		playerAnimations [hitAnimation.name].AddMixingTransform (topSpineBone);
		playerAnimations [holdRifleAnimation.name].layer = 2;
		playerAnimations [holdRifleAnimation.name].AddMixingTransform (topSpineBone);
        playerAnimations[holdRifleFastAnimation.name].layer = 2;
        playerAnimations[holdRifleFastAnimation.name].AddMixingTransform(topSpineBone);
        playerAnimations[holdRifleLowAnimation.name].layer = 2;
        playerAnimations[holdRifleLowAnimation.name].AddMixingTransform(topSpineBone);
        playerAnimations[holdRifleDownAnimation.name].layer = 2;
        playerAnimations[holdRifleDownAnimation.name].AddMixingTransform(topSpineBone);
        playerAnimations[gunAimAnimation.name].layer = 2;
        playerAnimations[gunAimAnimation.name].AddMixingTransform(topSpineBone);
        playerAnimations[recoilAnimation.name].layer = 2;
        playerAnimations[recoilAnimation.name].AddMixingTransform(topSpineBone);
        playerAnimations[recoil2Animation.name].layer = 2;
        playerAnimations[recoil2Animation.name].AddMixingTransform(topSpineBone);
        playerAnimations[proneHoldRifleAnimation.name].layer = 2;
        playerAnimations[proneHoldRifleAnimation.name].AddMixingTransform(topSpineBone);

		playerAnimations [punchLeftAnimation.name].AddMixingTransform (topSpineBone);
		playerAnimations [punchRightAnimation.name].AddMixingTransform (topSpineBone);
		// Idle starts as soon as setup ends. animationsReady is set last, so no setAnimState call
		// runs against a half-configured component.
		playerAnimations.CrossFade (idleAnimation.name);
		animationsReady = true;

    }

    /// <summary>
    /// A non-empty layer2 is animated first. An empty layer2 instead stops whichever of holdRifle,
    /// holdRifleFast, holdRifleLow and recoil is enabled. layer1 always follows. For example,
    /// ("walk", "holdRifle") crossfades the rifle overlay and then walk, while ("walk", "") drops
    /// those overlays and walks. A null layer2 is not equal to string.Empty, so it goes to animate,
    /// matches no case, and stops nothing.
    /// </summary>
    public void setAnimState(string layer1,string layer2)
    {


        if (animationsReady == false)
            return;


        if (layer2!=string.Empty)
         	animate(layer2);
        else
        {
            // Hit, punches, gunAim, holdRifleDown and recoil2 are not stopped here; the Once clips
            // among them end on their own.
            if (playerAnimations[holdRifleAnimation.name].enabled)
                stopanimate("holdRifle");



            if(playerAnimations[holdRifleFastAnimation.name].enabled)
                stopanimate("holdRifleFast");

            if (playerAnimations[holdRifleLowAnimation.name].enabled)
                stopanimate("holdRifleLow");

            if (playerAnimations[recoilAnimation.name].enabled)
                stopanimate("recoil");


        }

        animate(layer1);

    }

    /// <summary>
    /// A name that matches no case plays nothing, but currentAnimation is still updated. Most cases
    /// crossfade over the default fade length and fade out other clips on the same layer.
    /// </summary>
    void animate(string theanimation)
    {
        currentAnimation = theanimation;

        switch (theanimation)
        {
            case "strafeleft":
                playerAnimations.CrossFade(strafeLeftAnimation.name);
                break;
            case "straferight":
                playerAnimations.CrossFade(strafeRightAnimation.name);
                break;
            case "turnleft":
                playerAnimations.CrossFade(turnLeftAnimation.name);
                break;
            case "turnright":
                playerAnimations.CrossFade(turnRightAnimation.name);
                break;
            case "idle":
                // Idle is set back to layer 1 each time it is requested.
                playerAnimations[idleAnimation.name].layer = 1;
                playerAnimations.CrossFade(idleAnimation.name);
                break;
            case "hit":
                playerAnimations.CrossFade(hitAnimation.name);
            
                break;

            case "prone":
                playerAnimations.CrossFade(proneAnimation.name);

                break;

            case "proneHoldRifle":
                playerAnimations.CrossFade(proneHoldRifleAnimation.name);
                break;

            case "gunAim":
                playerAnimations.CrossFade(gunAimAnimation.name);
                break;

            case "proneMove":
                playerAnimations.CrossFade(proneMoveAnimation.name);
         
                break;

            case "crouch":
                playerAnimations.CrossFade(crouchAnimation.name);
                break;

            case "crouchMove":
                playerAnimations.CrossFade(crouchMoveAnimation.name);
                break;


            case "holdRifle":
                playerAnimations.CrossFade(holdRifleAnimation.name);

                break;

            case "driveCar":
                // Moves the hit and holdRifle clips to layer 0, below the driving clip on layer 1.
                // No other code in this class sets them back to layer 2.
                playerAnimations[hitAnimation.name].layer = 0;
                playerAnimations[holdRifleAnimation.name].layer = 0;
                
             
                playerAnimations.CrossFade(driveCarAnimation.name);

          

                break;

            case "walk":
                playerAnimations.CrossFade(walkAnimation.name);
                break;

            case "walkback":
                playerAnimations.CrossFade(walkBackAnimation.name);
                break;

            case "run":
                playerAnimations.CrossFade(runAnimation.name);
                break;

            case "jump":
                playerAnimations.CrossFade(jumpPoseAnimation.name);
                break;

            case "upperBodyIdle":
                playerAnimations.CrossFade(upperBodyIdleAnimation.name);
	                break;

        
            case "punchLeft":
                playerAnimations.CrossFade(punchLeftAnimation.name);
                break;
            case "punchRight":
                playerAnimations.CrossFade(punchRightAnimation.name);
			break;

            case "holdRifleDown":
                playerAnimations.CrossFade(holdRifleDownAnimation.name);
                break;

            case "recoil":

                // Blend fades recoil toward full weight without stopping other clips, so the kick
                // adds to the current pose instead of replacing it.
                playerAnimations.Blend(recoilAnimation.name, 1.0f);
                break;


            case "recoil2":

                playerAnimations.CrossFade(recoil2Animation.name);
                break;


            case "die":
                playerAnimations.CrossFade(dieAnimation.name);

                break;

            // The lower-case "drivecar" only crossfades the clip. Unlike "driveCar", it leaves the
            // hit and holdRifle layers as they are.
            case "drivecar":
                playerAnimations.CrossFade(driveCarAnimation.name);
                break;

            case "passenger":
                playerAnimations.CrossFade(passengerAnimation.name);
                break;

            case "idlenofade":
            {
                // Switches to idle instantly, with no fade.
                playerAnimations.Play(idleAnimation.name);
                break;
            }
            case "holdRifleLow":
            {
                playerAnimations.CrossFade(holdRifleLowAnimation.name);
                break;
            }
            case "holdRifleFast":
            {
                // Play snaps this clip in with no fade and stops the other clips on layer 2.
                playerAnimations.Play(holdRifleFastAnimation.name);
                break;
            }
        }
    }

	private static Dictionary<string, int> gs;

	private static Dictionary<string, int> gt;

	private void dbug(string msg)
	{
		Debug.Log(msg);
	}

    /// <summary>
    /// Stops the named clip at once, with no fade. Names without a case, including base states such
    /// as walk, are ignored.
    /// </summary>
    public void stopanimate(string theanimation)
    {
        switch (theanimation)
        {
            case "hit":
                playerAnimations.Stop(hitAnimation.name);
                break;

            case "holdRifle":
                playerAnimations.Stop(holdRifleAnimation.name);
                break;
            
            case "holdRifleFast":
                playerAnimations.Stop(holdRifleFastAnimation.name);
                break;

            case "holdRifleLow":
                playerAnimations.Stop(holdRifleLowAnimation.name);
                break;

            case "holdRifleDown":
                playerAnimations.Stop(holdRifleDownAnimation.name);
                break;

            case "punchLeft":
                playerAnimations.Stop(punchLeftAnimation.name);
                break;
            case "punchRight":
                playerAnimations.Stop(punchRightAnimation.name);
                break;

            case "recoil":
                playerAnimations.Stop(recoilAnimation.name);
                break;
            case "recoil2":
                playerAnimations.Stop(recoil2Animation.name);
                break;

            case "die":
                playerAnimations.Stop(dieAnimation.name);
                break;
        }
    }
}
