/*
 * Gives each spawned cloud a random speed, sprite and transparency, moves it right each frame, and
 * destroys it once it passes x 21.
 */
using UnityEngine;

public class cloudMovement : MonoBehaviour {

    public GameObject cloud;

    public Sprite[] cloudSprite;

    private SpriteRenderer sRend;

    public float cloudSpeed;

    void Awake () {
        sRend = GetComponent<SpriteRenderer>();
        cloudSpeed = Random.Range(0.5f, 1.5f);
    }

    void Start () {
        // The int overload returns 0 or 1, so only the first two sprites are ever used.
        sRend.sprite = cloudSprite[Random.Range(0, 2)];
        sRend.color = new Color(1f, 1f, 1f, Random.Range(0.25f, 0.5f));
    }

	// Update is called once per frame
	void Update () {
        transform.Translate(new Vector3(1f, 0f, 0f) * Time.deltaTime * cloudSpeed);

        if(transform.position.x > 21f){ //destroy cloud past wind
            Destroy(cloud);
        }
	}
}
