/*
 * Draws eyelids over the camera view and drives blinks that have gameplay effects. OnGUI sizes the
 * lids from amount, which iTween value tweens set through updateblink. Update schedules random
 * blinks that flash black and call HalfBlink, which closes and reopens the lids and starts a
 * three-second low-gravity spell. FinalBlink ends play by cancelling tweens and coroutines,
 * closing the eyes for good and taking control away from the player.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class CameraEye : MonoBehaviour {
    public Texture2D blackTexture;
    public RenderTexture renderTexture;
    /// <summary>
    /// Seconds left of the black flash; while positive, OnGUI draws the black texture.
    /// </summary>
    private float blinkfade = 0.0f;
    private float blinkcountdown = 0.0f;
    public Material mat;
    
    public float blinkmintime = 5.0f;
    public float blinkmaxtime = 15.0f;
    public float blinklength = 0.1f;

    public float amount = 0.5f;
    
    bool finalblink = false;
    
    public Camera fpscam;
    public GameObject particles_rising;
    public GameObject particles_falling;
    public AudioSource audioSource;
    public AudioClip blinkbegin;
    public AudioClip blinkend;
    public GameObject player;
    public GameObject endtext;
    
	// Use this for initialization
	void Start () {
	}
	
    void DoBlink () {
    }

	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown (KeyCode.Escape) ) Application.Quit();
        
        if (blinkfade > 0)
            blinkfade = Mathf.Max(0, blinkfade - Time.deltaTime);

        blinkcountdown -= Time.deltaTime;
        if (blinkcountdown <= 0) {
            // The next gap is drawn between blinkmintime and blinkmaxtime, 5 to 15 seconds by
            // default.
            blinkcountdown = Random.Range(blinkmintime, blinkmaxtime);
            blinkfade = blinklength;
            HalfBlink();
        }
	
        if (Application.isEditor && Input.GetKeyDown (KeyCode.B) )
            HalfBlink();
	}
    
    void OnGUI() {
        // Only execute when the current event is a repaint (rendering the scene for display) event.
        if (Event.current.type.Equals(EventType.Repaint)) {
            // Each eyelid covers 1/(2*amount) of the screen, so amount 2 leaves a quarter top and
            // bottom and 0.5 closes the eye fully.
            float bheight = Screen.height / (amount * 2.0f);
            
    		Graphics.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, bheight), renderTexture, mat);
	
	        // The black texture goes between the two lids, so the bottom lid is drawn over it.
	        if (blinkfade > 0) {
	            Graphics.DrawTexture (new Rect(0,0, Screen.width, Screen.height), blackTexture);
	        }
            
    		Graphics.DrawTexture(new Rect(0.0f, Screen.height - bheight, Screen.width, bheight), renderTexture, mat);
	
        }

    }
    
    public void FinalBlink() {
        if (finalblink) return;
        
        finalblink = true;

        iTween.Stop();
        StopAllCoroutines();
        endtext.active = true;
        iTween.LookTo(gameObject, transform.position + Vector3.up * 10.0f, 5.0f);
        // After a six-second pause the lids close from 2 to 0.5 over ten seconds, covering the
        // whole screen.
        iTween.ValueTo(gameObject, iTween.Hash("from", 2, "to", 0.5, "time", 10.0f, "delay", 6, "onupdate", "updateblink", "onupdatetarget", gameObject));


        iTween.AudioTo(fpscam.gameObject, 0.0f, 0.0f, 10.0f);

        player.GetComponent<MouseLook>().enabled = false;
        player.active = false;
        fpscam.GetComponent<MouseLook>().enabled = false;
    }
    
    public void HalfBlink() {
        // ExecuteInEditMode runs Update in the editor as well, so tweens and the coroutine start
        // only in play mode.
        if (Application.isPlaying && !finalblink) {
            // create ivalues to move blinkfraction
            iTween.ValueTo(gameObject, iTween.Hash("from", 2, "to", 0.5, "time", 0.5f, "delay", 0, "onupdate", "updateblink", "onupdatetarget", gameObject));
            // This tween starts when the first one ends and reopens the lids, so the blink takes
            // one second in all.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.5, "to", 2, "time", 0.5f, "delay", 0.5f, "onupdate", "updateblink", "onupdatetarget", gameObject));
            
            StartCoroutine("GravityDip"); // dip gravity
        }
    }
    
    /// <summary>
    /// Lowers gravity and raises jumps for three seconds, then restores gravity 20 and jump heights
    /// of 1.
    /// </summary>
    public IEnumerator GravityDip() {
        CharacterMotor cm = player.GetComponent<CharacterMotor>();
        cm.movement.gravity = 3.0f;
        cm.jumping.baseHeight = 10.0f;
        cm.jumping.extraHeight = 10.0f;

        particles_rising.active = true;
        particles_falling.active = false;
        audioSource.PlayOneShot(blinkbegin);
        yield return new WaitForSeconds(3);
        audioSource.PlayOneShot(blinkend);
        cm.movement.gravity = 20.0f;
        cm.jumping.baseHeight = 1.0f;   
        cm.jumping.extraHeight = 1.0f;
        particles_rising.active = false;
        particles_falling.active = true;
    }
    
    /// <summary>
    /// Named as a string in the tween hashes, so renaming it stops the lids moving.
    /// </summary>
    public void updateblink(float _amount) {
        amount = _amount;
    }
}
