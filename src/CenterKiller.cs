/*
 * Runs a charge-and-strike hazard. While a Player stays in the trigger, the ring shrinks each
 * frame. When the ring reaches zero, a random death sound plays, the lightning drops to y 195 for
 * one second, and any player still inside is sent to (0, 10, 0). Leaving the trigger during a
 * charge cancels it and hides the ring. About sixty seconds in, the center and the lightning start
 * growing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class CenterKiller : MonoBehaviour {

    public GameObject ring;
    private bool charge;
    private bool killing;
    private bool getSmaller;
    private float ringScale;
    public GameObject lightning;
    private float centerScale = 150f;

    public AudioClip[] deathSFXs;
    private AudioSource asComp;

    private void Awake() {
        asComp = GetComponent<AudioSource>();
    }

    void Start () {
        ring.transform.localScale = new Vector3 (0f, 0f, 100f);  
    }
	
	// Update is called once per frame
	void Update () {
        
        // Runs every frame, so GetHarder keeps firing from about 60 seconds after the first frame
        // onward.
        Invoke("GetHarder", 60f);
        if(charge){
            // Starting from 500 and dropping 3 per frame, the ring reaches zero on the 167th frame
            // (500 − 3 × 167 = −1).
            ringScale -= 3f;
            ring.transform.localScale = new Vector3(ringScale, ringScale, 100f);

            if(ringScale <= 0f){
                playDeathSound();
                killing = true;
                charge = false;
                // The strike spends the charge, so the next one starts full.
                ringScale = 500f;
            }
        }
        
        if(killing){
            lightning.transform.position = new Vector3 (0f, 195f, 0f);
            Invoke("KillingOff", 1f);
        }
        if(getSmaller){
            // Grows by 0.1 per frame and stops at 400, which takes about 2500 frames from the
            // starting 150.
            if(centerScale < 400f){
                centerScale += .1f;
            }
            
            gameObject.transform.localScale = new Vector3(centerScale, centerScale, 100f);
            lightning.transform.localScale = new Vector3(centerScale, centerScale, 20000f);
        }
	}

    //play a sound
    void playDeathSound()
    {
        asComp.clip = deathSFXs[Random.Range(0, deathSFXs.Length)];
        asComp.Play();
    }

    void GetHarder(){
        getSmaller = true;
    }

    void KillingOff(){
        killing = false;
        lightning.transform.position = new Vector3 (0f, 220f, 0f);
    }

    void OnTriggerEnter(Collider collision){
        if(collision.gameObject.tag == "Player" && charge == false && killing == false){
            charge = true;
            ring.transform.localScale = new Vector3 (500f, 500f, 100f);
            ringScale = 500f; 
        }
        
    }
    void OnTriggerStay(Collider collision){ 
        // During a strike, a Player here is moved to (0, 10, 0); otherwise a charge resumes at the
        // stored ringScale.
        if(collision.gameObject.tag == "Player" && charge == false && killing == true){
            collision.transform.position = new Vector3(0f, 10f, 0f);
        }else if(collision.gameObject.tag == "Player" && charge == false){
            charge = true;
            ring.transform.localScale = new Vector3(ringScale, ringScale, 100f);
        }
    }
    void OnTriggerExit (Collider collision) {
        if(collision.gameObject.tag == "Player" && charge == true){
            charge = false;
            ring.transform.localScale = new Vector3 (0f, 0f, 100f);
        }
    }
    
}
