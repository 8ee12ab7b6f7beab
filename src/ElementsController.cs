/*
 * Damages a block by the speed of each impact and awards score for impacts above a threshold.
 * Strong hits also play the block's sound, and at most one floating score text appears per
 * two-second window. When health reaches zero the block is swapped for a destruction animation.
 */
using UnityEngine;

public class ElementsController : MonoBehaviour {
	
	private const int GLASS = 0;
	private const int WOOD = 1;
	private const int STONE = 2;
	public float health = 10f;
	public int type = 0;
	
	public GameObject destroyAnimation;
	public GameObject hitText;
	
	private ScoreController scoreController;
	private AudioSource audioSource;
	private float nextShowHitText;
	
	// Use this for initialization
	void Start () {
		scoreController = GameObject.Find("GameController").GetComponent<ScoreController>();
		audioSource = gameObject.GetComponent<AudioSource>();
		gameObject.collider.material.bounciness = 0f;
		// Starting at 1 lets the first score text appear about one second in; each shown text
		// resets it to 0.
		nextShowHitText = 1.0f;
	}
	
	void FixedUpdate() {
		nextShowHitText += Time.deltaTime;
	}
	
	void OnCollisionEnter (Collision collision) {
		
		// While the "firstShot" preference reads "false", collisions cost no health and give no
		// score.
		if (PlayerPrefs.GetString("firstShot").Equals("false"))
			return;
		
		health -= collision.relativeVelocity.magnitude;
		
		// Example: an impact speed of 2 gives 238 points, which passes the 50 threshold; speeds of
		// about 0.43 or less give no score, sound or text.
		int score = (int)(collision.relativeVelocity.magnitude * 119);
		if (score > 50)
		{
			if (nextShowHitText >= 2.0f)
			{
				GameObject textObject = Instantiate(
				 hitText, 
				 new Vector3( 
					 gameObject.transform.position.x,
					 gameObject.transform.position.y,
					 gameObject.transform.position.z - 2),
				 Quaternion.identity) as GameObject;
				 textObject.GetComponent<HitTextController>().SetText(score);
				 nextShowHitText = 0.0f;
			}
			
			scoreController.ChangeScore(score);
			audioSource.PlayOneShot(audioSource.clip);
		}
		if (health <= 0)
		{
			if (destroyAnimation != null)
			{
				GameObject del = Instantiate(
				 destroyAnimation, 
				 gameObject.transform.position, 
				 Quaternion.identity) as GameObject;
				 // The animation shares the block's parent and gets the block's clip before its
				 // own Start plays it.
				 del.transform.parent = gameObject.transform.parent;
				 del.GetComponent<DeleteAnimationController>().SetClip(audioSource.clip);
			}
			
			Destroy(gameObject);
		}
	}
}
