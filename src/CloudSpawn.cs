/*
 * Spawns pairs of cloud prefabs at x -20, tilted 30 degrees about x, on a repeating timer.
 */
using UnityEngine;

public class CloudSpawn : MonoBehaviour {

    public GameObject clouds;

    void Start () {
        // The int overload yields an interval of 4 to 7 seconds, picked once.
        InvokeRepeating("makeCloud",0f, Random.Range(4,8));
    }
	
	// Update is called once per frame
	void Update () {
		        
	}

    void makeCloud(){
        Instantiate(clouds, new Vector3(-20f, Random.Range(-8,-13), 6f), Quaternion.Euler(30f, 0f, 0f));
        Instantiate(clouds, new Vector3(-20f, Random.Range(-3,-5), -11.24f), Quaternion.Euler(30f, 0f, 0f));
    }
}
