/*
 * Drifts the object between x -50 and 50 at 0.1 units per frame, reversing once it passes either
 * bound.
 */
using UnityEngine;

public class Wind : MonoBehaviour {

    private bool direction;

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
        //if false
        if(!direction){
            // The vertical step is sin(x × 0.001), which is near 0 at x 0 and about 0.05 at x 50.
            transform.Translate(0.1f , Mathf.Sin(transform.position.x * 0.001f), 0f);
            if(transform.position.x > 50f){
                direction = true;
            }
        }else{
            transform.Translate(-.1f , Mathf.Sin(transform.position.x * 0.001f), 0f);
            if(transform.position.x < -50f){
                direction = false;
            }
        }
	}
}
