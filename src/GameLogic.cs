/*
 * Runs the quest from the player object, reacting to trigger volumes by their object names. The
 * static State counts steps 0 to 7: the court lady advances the even steps, the baby is taken at
 * 1, set on the altar at 3 and fed through AltarTrigger's BabyFeed call at 5, and the lady's last
 * step swaps the lighting and opens the portcullis. A separate fire and water chain ends with the
 * sky fire box calling CameraEye.FinalBlink.
 */
using UnityEngine;

public class GameLogic : MonoBehaviour
{
    public Texture2D arena_lm_far0;
    public Texture2D arena_lm_near0;
    public Texture2D arena_lm_far1;
    public Texture2D arena_lm_near1;

	public GameObject baby;
	public GameObject babyheld;
	public GameObject altar;
	public GameObject babyaltar;
	public static bool nippleactive = false;
	
	public GameObject portcullis;
	/// <summary>
	/// Starts false; Start calls Swap, so play begins closed with the second lightmap set and the
	/// portcullis up.
	/// </summary>
	private bool closed = false;
	public GUIText guitext;
	
	public CameraEye cameraEye;
	
	public AudioSource audioSource;
	public AudioClip sfx_talk;
	public AudioClip sfx_fire;
	public AudioClip sfx_bigfire;
	private bool bigfireplayed = false;
	
	public GameObject skyfirebox;
	
	public GameObject superbigfire;
	
	public GameObject fireplace_mainfire;
	public GameObject fireplace_sidefire;
	public GameObject fireplace;
	
	public GameObject sink;

	public AudioClip sfx_waterpickup;
	public AudioClip sfx_waterputdown;
	public GameObject sinkwater;
	public GameObject sinksphere;
	
	public AudioClip sfx_babypop;
	
	public GameObject altarexplode;
	
	/// <summary>
	/// Static, so AltarTrigger reads it; it indexes courtladytexts, which needs an entry for each
	/// value from 0 to 7.
	/// </summary>
	public static int State = 0;
	
	/// <summary>
	/// Entries come in pairs, so a step and the one after it show the same words.
	/// </summary>
	private string[] courtladytexts = new string[] {
		"We must stop \nthe beast.\n\n\n\n\nYou must find\nthe babe.",
		"We must stop \nthe beast.\n\n\n\n\nYou must find\nthe babe.",
		"\n\n\n\n\n\n\nTake the babe \nto the crib.",
		"\n\n\n\n\n\n\nTake the babe \nto the crib.",
		"Must feed - \n\n\n\n\n\n\nGuide me..",
		"Must feed - \n\n\n\n\n\n\nGuide me..",
		"mmmmm\n\n\n\n\n\n\n\ndelicious",
		"mmmmm\n\n\n\n\n\n\n\ndelicious"
		
	};
	
	private void Swap() {
		Debug.Log ("swapping");
		closed = !closed;
		var lightmaps = LightmapSettings.lightmaps;
		
		if (!closed) {
			lightmaps[0].lightmapFar = arena_lm_far0;
			lightmaps[0].lightmapNear = arena_lm_near0;
			portcullis.active = false;
		} else {
			lightmaps[0].lightmapFar = arena_lm_far1;
			lightmaps[0].lightmapNear = arena_lm_near1;
			portcullis.active = true;
		}
        
        LightmapSettings.lightmaps = lightmaps;
	}

	void Start () {
        Screen.showCursor = false;
		Swap();
	}
	
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape) )
            Application.Quit();

        if (Input.GetKeyDown (KeyCode.L) && Application.isEditor) 
			Swap ();

        if (Input.GetKeyDown (KeyCode.R) && Application.isEditor) 
			Respawn();
    }
    
    void OnTriggerEnter(Collider co)
    {
    	// Matching is by object name, so renaming a trigger in the scene sends it to the default
    	// log.
    	switch (co.name) {
    		case "courtladycollider":
    			// The text is read before any increment, so it matches the step the player arrives
    			// with.
    			guitext.text = courtladytexts[State];
    			audioSource.PlayOneShot(sfx_talk);

    			
    			
    			if (State == 0) {
    				baby.SetActiveRecursively(true);
    				State += 1;
    			}
    			else if (State == 2) {
    				altar.SetActiveRecursively(true);
    				State += 1;
    			}
    			else if (State == 4) {
    				// Step 4 turns on the followers that read nippleactive.
    				State += 1;
    				nippleactive =  true;
    			} else if (State == 6) {
    				State += 1;
    				Swap();
    			}
    				
    			
    		break;
    		case "babycollider":
    			if (State == 1) {
    			audioSource.PlayOneShot(sfx_fire);
	    			baby.SetActiveRecursively(false);
	    			babyheld.SetActiveRecursively(true);
	    			State += 1;
	    		}
    		break;
    		case "altartrigger":
    			if (State == 3) {
    			audioSource.PlayOneShot(sfx_fire);
	    			babyheld.SetActiveRecursively(false);
	    			babyaltar.SetActiveRecursively(true);
	    			State += 1;
	    		}
    		break;
    		
    		// trigger half blink
    		case "onleavearenatrigger":
    			cameraEye.HalfBlink();
    		break;
    		
    		case "sinkcollider":
    			audioSource.PlayOneShot(sfx_waterpickup);
    			sinksphere.SetActiveRecursively(true);
			break;
			case "bigfireplacecollider":
    			audioSource.PlayOneShot(sfx_fire);
				fireplace_mainfire.SetActiveRecursively(true);
			break;
			case "deathcube":
				Respawn();
			break;
			case "fireplacecollider":
				// The first visit lights the side fire and shows the sink; later visits with
				// water, carried as the active sink sphere, start the big fire and the sky fire
				// box.
				if (!sink.active) {
	    			audioSource.PlayOneShot(sfx_fire);
					sink.SetActiveRecursively(true);
					fireplace_sidefire.SetActiveRecursively(true);
				}
				else if (sinksphere.active) {
	    			audioSource.PlayOneShot(sfx_waterputdown);
	    			// The big fire sound plays once, however often water is brought.
	    			if (!bigfireplayed) {
	    				bigfireplayed = true;
	    				audioSource.PlayOneShot(sfx_bigfire);
	    			}
		
					sinksphere.SetActiveRecursively(false);
					superbigfire.SetActiveRecursively(true);
					skyfirebox.active = true;
				}
			break;
			
			case "skyfirebox":
    			audioSource.PlayOneShot(sfx_fire);
				cameraEye.FinalBlink();
			break;
			
    		default:
    		Debug.Log("new trigger " + co.name + " not found");
    		break;
    	}

    }
    
    /// <summary>
    /// Once the main fireplace burns, the player returns to the later spawn point; zeroing the
    /// velocity stops the fall carrying over.
    /// </summary>
    void Respawn()
    {
    	if (!fireplace_mainfire.active) {
			audioSource.PlayOneShot(sfx_talk);
    		transform.localPosition = new Vector3(247.9628f, 54.167f, 23.1059f);
    		GetComponent<CharacterMotor>().SetVelocity(Vector3.zero);
    	}
    	else {
			audioSource.PlayOneShot(sfx_talk);
    		transform.localPosition = new Vector3(306.6931f, 67.1f, -5.588779f);
    		GetComponent<CharacterMotor>().SetVelocity(Vector3.zero);
    	}
    }
    
    public void BabyFeed() {
        // Moves step 5 to 6, so the lady's next visit swaps the lighting.
        State += 1;

    	audioSource.PlayOneShot(sfx_babypop);
    	babyaltar.SetActiveRecursively(false);
    	altarexplode.active = true;
    }
    
    void OnTriggerExit(Collider co)
    {
    	switch (co.name) {
    		case "courtladycollider":
    			guitext.text = string.Empty;
    		break;
    		
    		case "babycollider": 
    		// Empty cases keep these known triggers out of the log.
    		break;
    		
    		case "altartrigger":
    		break;
    		
    		default:
    		Debug.Log("new trigger " + co.name + " not found");
    		break;
    	}

    }
}
