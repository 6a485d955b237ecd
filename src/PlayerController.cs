using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour {
    public Text stunTime;
    public Slider sliderTarget;

    //switch player controller input between array
    public float playerNumber;

    //player rigidbody
    private Rigidbody rb;

    //speed of player
    public float speed;

    //inital spawn of player
    private Vector3 spawn;

    //direction of player
    private Vector3 direction;

    //3d model of player for rotation
    public GameObject model;

    //input of player's joystick
    private float pushForceH;
    private float pushForceV;

    //is player dashing or stunned
    private bool dashing;
    private bool stuned;

    private int unStunValue;

    public float getAxisYo;

    public AudioClip[] thudSFXs;
    public AudioClip[] painSFXs;
    public AudioClip[] glassSFXs;
    public AudioClip[] dashSFXs;
    private AudioSource asCompDash;
    public AudioSource asCompGlass;
    public AudioSource asCompPain;
    public AudioSource asCompThud;


    // Use this for initialization
    void Start () {
        //set starting point, get rigidbody and audio source components
        spawn = transform.position;
        rb = GetComponent<Rigidbody>();
        asCompDash = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {

        //get input from player and store in variables
        pushForceH = Input.GetAxisRaw("Horizontal" + playerNumber);
        pushForceV = Input.GetAxisRaw("Vertical" + playerNumber);

        //set player's direction for movement
        direction = new Vector3 (-pushForceH, 0f, pushForceV).normalized;

        //used to cancel dash
        //before Dash, as a dash's force lands at the next physics step
        if(rb.velocity.x == 0){
            if(rb.velocity.z == 0){
                dashing = false;
                rb.mass = 1f;
            }
        }

        //handles player's dash
        Dash();

        //rotate player's model based on movement
        if(stuned == false){
             checkFacing();
        }

            
        
    
        //handles death by falling
        DeathHandler();

        stunTime.text = unStunValue.ToString();
        sliderTarget.value = unStunValue;

        //reset scene (used for debugging)
        if(Input.GetKeyDown("r")){
            SceneManager.LoadScene("World1");
        }
	}

    void FixedUpdate (){
        //if not dashing or stunned move the player
        if(dashing == false && stuned == false){
            // Moving the transform directly skips physics, so walking alone does not push other
            // players.
            transform.Translate(direction * Time.deltaTime * speed);
        }
        
    }

    // plays random sound effect from array if hit player.
    void playPainSound()
    {
        // Every sound array must hold at least one clip, or the random index throws.
        asCompPain.clip = painSFXs[Random.Range(0, painSFXs.Length)];
        asCompPain.Play();
    }

    void playDashSound()
    {
        asCompDash.clip = dashSFXs[Random.Range(0, dashSFXs.Length)];
        asCompDash.Play();
    }
    void playThudSound()
    {
        asCompThud.clip = thudSFXs[Random.Range(0, thudSFXs.Length)];
        asCompThud.Play();
    }
    void playGlassSound()
    {
        asCompGlass.clip = glassSFXs[Random.Range(0, glassSFXs.Length)];
        asCompGlass.Play();
    }

    void DeathHandler(){
        //if falls too low, move its position back and provide velocity upwards
        if(transform.position.y < -5f){
            transform.position = spawn;
            // Respawning with upward velocity gives a small hop back onto the spawn point.
            rb.velocity = new Vector3(0, 10, 0);
        }
    }

    void Dash(){

        //activate player dash if controller is imput and not dashing or stuned.
        if(Input.GetKeyDown("joystick " + playerNumber + " button 0") && dashing == false && stuned == false){
            // Ten times the mass during a dash means a dasher pushes harder and is barely pushed
            // back.
            rb.AddForce(direction*1000);
            playDashSound();
            dashing = true;
            rb.mass = 10f;
            //remove force after a period, to make player not infinitely flys off stage
            Invoke("RemoveDash", 0.2f);
        }else if(Input.GetKeyDown("joystick " + playerNumber + " button 0") && stuned == true){//if taps dash while stuned, lessens time of stun
            // Each tap while stunned removes one of the 30 taps needed to recover.
            unStunValue--;

            if(unStunValue <= 0)
            {
                RemoveStun();
            }
        }
    }
    void RemoveDash(){
        rb.velocity = new Vector3(0f, 0f, 0f);
        dashing = false;
        rb.mass = 1f;
    }
    void RemoveStun(){
        stuned = false;
    }

    //rotates the 3d model of player in line of it's movement.
    void checkFacing()
    {
        if (pushForceH > 0 && pushForceV > 0)
        {
            model.transform.rotation = Quaternion.Euler(new Vector3(0f, -45f, 0f));
        }
        else if (pushForceH < 0 && pushForceV > 0)
        {
            model.transform.rotation = Quaternion.Euler(new Vector3(0f, 45f, 0f));
        }
        else if (pushForceH > 0 && pushForceV < 0)
        {
            // 225 and -225 are different yaws, 135 degrees apart, so back-left and back-right stay
            // distinct.
            model.transform.rotation = Quaternion.Euler(new Vector3(0f, 225, 0f));
        }
        else if (pushForceH < 0 && pushForceV < 0)
        {
            model.transform.rotation = Quaternion.Euler(new Vector3(0f, -225, 0f));
        }
        else if (pushForceH > 0)
        {
            model.transform.rotation = Quaternion.Euler(new Vector3(0f, -85f, 0f));
        }
        else if (pushForceH < 0)
        {
            model.transform.rotation = Quaternion.Euler(new Vector3(0f, 85f, 0f));
        }
        else if (pushForceV > 0)
        {
            model.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        }
        else if (pushForceV < 0)
        {
            model.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
        }
    }

    public bool GetDash()
    {
        return dashing;
    }
    public bool GetStuned(){
        return stuned;
    }

    void OnCollisionEnter(Collision collision){
        //only player who is dashing will knockback a stationary player
         if(collision.gameObject.tag == "ground"){
             playThudSound();
        }
        if(collision.gameObject.tag == "walls"){
            playGlassSound();
        }
        if(collision.gameObject.tag == "Player"){
            
            // Only a stationary player hit by a dashing one is knocked up and stunned; any other
            // contact stops this player dead.
            if(dashing == false && collision.gameObject.GetComponent<PlayerController>().GetDash() == true){
                playPainSound();
                rb.AddForce(0f, 500f, 0);
                // A stun already in progress keeps its count, so repeated hits do not reset it to
                // 30.
                if(stuned == false){ //stun for a fixed number of button taps
                    stuned = true;
                    unStunValue = 30;
                }
            } else {
                rb.velocity = new Vector3(0f, 0f, 0f);
            }
        }
    }
    //when stunned and entering the center, cancel this player's pending invokes.
    void OnTriggerEnter(Collider collision){
       if(collision.gameObject.tag == "Center" && stuned == true){
            // Cancels every pending Invoke on this player, including RemoveDash.
            CancelInvoke();
        }
    }

    void OnCollisionStay(Collision collision){
        // A free player can shove a stunned neighbour with button 1, in the shover's own stick
        // direction.
        if (collision.gameObject.tag == "Player" && Input.GetKeyDown("joystick " + playerNumber + " button 1") && dashing == false && stuned == false && collision.gameObject.GetComponent<PlayerController>().GetStuned() == true){
            collision.gameObject.GetComponent<Rigidbody>().AddForce(direction*300);
        }
    }
    
}
