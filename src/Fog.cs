using UnityEngine;

public class Fog : MonoBehaviour {

    //move the fog, looping it every so often
    private SpriteRenderer sr;
    private float frame; 

	// Use this for initialization
	void Start () {
        sr = GetComponent<SpriteRenderer>();
        sr.color = new Color(1f,1f,1f, 0.5f);
	}
	
	// Update is called once per frame
	void FixedUpdate () {

            // Moves 0.05 per physics step, so speed follows the fixed timestep, not the frame
            // rate.
            transform.Translate(0.05f, 0f, 0f);
        
        // Wraps to -25 so the fog keeps looping across the same 50-unit span.
        if(transform.position.x > 25f){
            transform.position = new Vector3(-25f, transform.position.y, transform.position.z);
        }
	}

    
}
