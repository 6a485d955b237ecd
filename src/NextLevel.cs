using UnityEngine;
using UnityEngine.SceneManagement;

public class NextLevel : MonoBehaviour {

    public string level;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {

        //checks for any key input from player
        if(Input.anyKeyDown){
            // level must name a scene that is included in the build.
            SceneManager.LoadScene(level);
        }

	}
}
