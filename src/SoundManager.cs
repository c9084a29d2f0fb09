 /*
  * Plays named sound effects by spawning a throwaway GameObject called "TempAudio" with its own
  * AudioSource for each call, choosing the clip from the inspector-assigned AudioClip fields
  * through a string switch. Callers reach it through the static instance property, which finds or
  * creates the single component. A sound may be placed in the world, attached to a parent
  * transform, or heard without position at the main camera. When it does not loop, its object
  * destroys itself after the clip's length, and a parent can carry only one such object at a time.
  */
 using UnityEngine;
 using System.Collections.Generic;
using System;
 public class SoundManager : MonoBehaviour
{
	List<string> registeredSounds = new List<string>();
	List<int> registeredSoundsState = new List<int>();
	List<Transform> registeredSoundsPosition = new List<Transform>();

	public float nearDistance=50; 

	public float maxUnderwaterVolume=0.03f;
	public float maxSurfaceVolume=0.03f;

	public AudioClip testsound;

	public AudioClip deadMusic;
	public AudioClip deadMusic2;
	public AudioClip buttonClick;
	public AudioClip aimOnTarget;
	public AudioClip pickupInventory;
	public AudioClip dropInventory;
	public AudioClip useInventory;
	public AudioClip punchLeft;
	public AudioClip punchRight;
	public AudioClip zombiePunch;
	public AudioClip zombieMoan;
	public AudioClip zombieChase;
	public AudioClip zombieScream;
	public AudioClip zombieDie;
	public AudioClip gunshotCarbine;
	public AudioClip gunshotm24;
	public AudioClip gunshotautosniper;
	public AudioClip gunshotak47;
	public AudioClip gunshotgunnew;
	public AudioClip purchaseSuccess;
	public AudioClip purchaseFail;

	public AudioClip meleeHit1;
	public AudioClip meleeHit2;
	public AudioClip meleeHit3;

	public AudioClip eating;
	public AudioClip drinking;
	public AudioClip introSound;
	public AudioClip nightSound;
	public AudioClip pickupitem;
	public AudioClip backpackfull;

	public AudioClip zombiegothit1;
	public AudioClip zombiegothit2;
	public AudioClip noammo;
	public AudioClip reloadammo;
	public AudioClip zombieHit;
	public AudioClip meleeSwing;

	public AudioClip nofuel;
	public AudioClip chatarrive;
	public AudioClip fart1;
	public AudioClip fart2;
	public AudioClip fart3;
	public AudioClip fart4;




 	private static SoundManager s_Instance = null;
 
	public void Start()
	{
	}

	public void Awake ()
	{

	}



 	/// <summary>
 	/// Resolves lazily: the cached reference first, then a scene search, then a new GameObject with
 	/// the component added. An instance made this way has every clip field null, so its sounds play
 	/// silently.
 	/// </summary>
 	public static SoundManager instance
	{
		get 
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
			}
			
			// If it is still null, create a new instance
			if (s_Instance == null) 
			{
				GameObject obj = new GameObject("SoundManager");
				s_Instance = obj.AddComponent(typeof (SoundManager)) as SoundManager;
				Debug.Log ("Could not locate an SoundManaer object.  SoundManager was Generated Automaticly.");
			}
				
			return s_Instance;
		}
	}

    static Dictionary<string, int> hd = new Dictionary<string, int>();

    void dd(string msg)
    {
    }

    /// <summary>
    /// Passing pos as Vector3.zero, the default, means "no position": the sound becomes 2D and sits
    /// at the main camera.
    /// </summary>
    public void playSound(string soundname, Vector3 pos = default(Vector3), float newpitch = 1f, float newvolume = 1f, bool loop = false, Transform theParent = null)
    {
        GameObject soundObject=null;
        if (theParent != null)
        {
            // Transform.Find checks the parent's direct children by name, so while an earlier
            // TempAudio is still alive under this parent, the call returns without playing
            // anything.
            if (theParent.transform.Find("TempAudio"))
            {
                return;
            }
            soundObject = new GameObject("TempAudio");
            soundObject.transform.position = pos;
            soundObject.transform.parent = theParent;
        }
        else 
        {
            soundObject = new GameObject("TempAudio");
            if (pos == Vector3.zero)
            {
                soundObject.transform.position = this.gameObject.transform.position;
                soundObject.transform.position = Camera.main.transform.position;
            }
            else
            {
                soundObject.transform.position = pos;
            }
        }


        AudioSource aS = soundObject.AddComponent<AudioSource>();
        // The 2D or 3D choice depends only on pos. A parented sound given a zero pos is therefore
        // 2D even though it follows its parent.
        if (pos == Vector3.zero)
        {
            aS.spatialBlend = 0;// 2D sound
        }
        else
        {
            aS.spatialBlend = 1;// 3D sound
        }

        // With logarithmic rolloff the sound stays at full volume within 10 units and fades beyond
        // that.
        aS.minDistance = 10f;
        aS.rolloffMode = AudioRolloffMode.Logarithmic;

        if (loop)
        {
            aS.loop = true;
        }

        // Names with no matching case, and the "jump" and explode cases, leave the clip null. The
        // source then plays nothing, and a non-looping one is destroyed at once.
        switch (soundname)
		{
			case "buttonClick":aS.clip=buttonClick;break;
			case "useInventory":aS.clip=useInventory;break;
			case "dropInventory":aS.clip=dropInventory;break;
			case "pickupInventory":aS.clip=pickupInventory;break;

		case "jump":
			break;
		case "projectileexplode":
			break;
		case "mineexplode":
			break;


		case "purchaseSuccess":aS.clip=purchaseSuccess;break;
		case "purchaseFail":aS.clip=purchaseFail;break;

			case "aimOnTarget":aS.clip=aimOnTarget;break;
			
		// Gunshots also set maxDistance, past which logarithmic rolloff stops lowering the volume;
		// each weapon name gets its own reach from 1000 to 4000.
		case "gunshot-hand-guncarbine":aS.clip=gunshotCarbine;aS.maxDistance=3000;break;
		case "gunshot-hand-guncarbinemg":aS.clip=gunshotCarbine;aS.maxDistance=3000;break;
		case "gunshot-hand-gunautosniper":aS.clip=gunshotautosniper;aS.maxDistance=3000;break;
		case "gunshot-hand-gunm24":aS.clip=gunshotm24;aS.maxDistance=1000;break;
		case "gunshot-hand-gunm24nskull":aS.clip=gunshotm24;aS.maxDistance=2000;break;
		case "gunshot-hand-gunm24electrovibe":aS.clip=gunshotm24;aS.maxDistance=3000;break;
		case "gunshot-hand-gunm24sweetleaf":aS.clip=gunshotm24;aS.maxDistance=4000;break;
		case "gunshot-hand-gunak47":aS.clip=gunshotak47;aS.maxDistance=4000;break;
		case "gunshot-hand-gunnew":aS.clip=gunshotgunnew;aS.maxDistance=4000;break;

		// Death music is forced to 2D whatever position was passed.
		case "deadMusic":aS.spatialBlend=0; aS.clip=deadMusic;break;
		case "deadMusic2":aS.spatialBlend=0; aS.clip=deadMusic2;break;
		
		case "punchLeft":aS.clip=punchLeft;break;
		case "punchRight":aS.clip=punchRight;break;
		// Range(0,100) with ints yields 0 to 99, so values 51 to 99 (49 of 100) pick meleeHit1 and
		// the other 51 pick meleeHit2.
		case "meleeHit": if (UnityEngine.Random.Range(0,100)>50) aS.clip=meleeHit1; else aS.clip=meleeHit2;break;
		case "eating":aS.clip=eating;break;
		case "drinking":aS.clip=drinking;break;
		case "introSound":aS.clip=introSound;break;
		case "nightSound":aS.clip=nightSound;break;
		case "pickupitem":aS.clip=pickupitem;break;
		case "backpackfull":aS.clip=backpackfull;break;
		case "zombiegothit1":aS.clip=zombiegothit1;break;
		case "zombiegothit2":aS.clip=zombiegothit2;break;
		case "noammo":aS.clip=noammo;break;
		case "reloadammo":aS.clip=reloadammo;break;
		case "zombieHit":aS.clip=zombieHit;break;
		case "meleeSwing":aS.clip=meleeSwing;break;


		case "nofuel":aS.clip=nofuel;break;
		case "chatarrive":aS.clip=chatarrive;break;
		case "fart1":aS.clip=fart1;break;
		case "fart2":aS.clip=fart2;break;
		case "fart3":aS.clip=fart3;break;
		case "fart4":aS.clip=fart4;break;

		}
	 
		aS.Stop();
		// Pitch and volume are applied the same way whatever sound was chosen.
		aS.pitch= newpitch;
		aS.volume= newvolume;
		aS.Play();

		if (!loop)
		{
			// Looping sounds are never destroyed here, so the caller must remove them. Until it
			// does, a looping sound under a parent blocks further sounds on that parent through
			// the TempAudio check above.
			UnityEngine.Object.Destroy (soundObject, aS.clip != null ? aS.clip.length : 0f);
		}



		}
 	
}
