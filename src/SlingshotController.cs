/*
 * Runs the slingshot: it holds a queue of ammo objects and a list of live enemies, and drives one
 * shot at a time through the game states. In eMoveToSlingshot the next queued shot is taken and
 * flown to the anchor point over several frames, which sets eSlingshotOff. A mouse press on the
 * slingshot's collider grabs the shot (eSlingshotOn), dragging moves it within a fixed radius
 * while the band lines follow, and release launches it and sets eShot. Enemies remove themselves
 * through DeleteEnemyUnits, and IsEndLevel judges the level from both lists.
 */
using UnityEngine;
using System.Collections;

public class SlingshotController : MonoBehaviour {
	public GameObject[] ammoTypes;
	/// <summary>
	/// Ammo still waiting; the shot in use has already been removed from it.
	/// </summary>
	private ArrayList shotUnits;
	/// <summary>
	/// Queue size after the most recent AddShotUnit, read back by GetUnitForLevel.
	/// </summary>
	private int maxShotUnit;
	private ArrayList enemyUnits;

	private GameObject shot;
	private GameObject physicsObjects;

	/// <summary>
	/// Per-frame step that carries the shot to the anchor in about COUNT_OFFSET_ITERATION frames.
	/// </summary>
	private float offsetX;
	private float offsetY;
	private float rotationZ;
	
	private Camera gameCamera;
	private bool isPressed;
	private Vector3 lastKnownPosition;
	
	private const float COUNT_OFFSET_ITERATION = 20.0f;
	
	private const float MAX_DISTANCE = 0.5f;
	
	public GameObject frontLine;
	public GameObject backLine;
	private LineRenderer frontLineRenderer;
	private LineRenderer backLineRenderer;

	public AudioClip shotAudioClip;
	public AudioClip stretchingAudioClip;

	/// <summary>
	/// Seconds since the stretching sound last started; it replays once this passes 2.
	/// </summary>
	public float lastPlayStretching;

	void Start () {
		gameCamera = GameObject.Find ("GameCamera").GetComponent<Camera>();
		physicsObjects = GameObject.Find ("PhysicObjects");
		
		frontLineRenderer = frontLine.GetComponent<LineRenderer>();
		frontLineRenderer.material = new Material (Shader.Find ("Mobile/Vertex Colored"));
		backLineRenderer = backLine.GetComponent<LineRenderer>();
		backLineRenderer.material = new Material (Shader.Find ("Mobile/Vertex Colored"));
		ClearLinePosition();
		
		isPressed = false;
		lastPlayStretching = 2.0f;
		
		// Adds from other scripts may have created the lists already, so they are only made here
		// if still null.
		if(null == shotUnits) {
			shotUnits = new ArrayList();
			maxShotUnit = 0;
		}
		if(null == enemyUnits) {
			enemyUnits = new ArrayList();
		}
	}

	void Update()
	{
		// While paused, no input is read and no shot moves.
		if(PlayerPrefs.GetInt("pause") == 1) {
			return;
		}
		// Определяем, что происходит
		if(GameController.currentState == GameController.GameState.eSlingshotOn 
		   	|| GameController.currentState == GameController.GameState.eSlingshotOff
		   	|| GameController.currentState == GameController.GameState.ePostGame) {
			if(Input.GetMouseButtonDown(0)) {
				UpdateSlingshotPress();
			} else if(isPressed && Input.GetMouseButtonUp(0)) {
				UpdateSlingshotUp();
			} else if(isPressed) {
				UpdateSlingshotMove();
			}
			
			if(GameController.playStartSounds) {
				BackgroundSoundController soundController = GameObject.Find ("BackgroundSound(Clone)").GetComponent<BackgroundSoundController>();
				soundController.PlayGameMusic();
				soundController.PlayStartLevelSound();
				GameController.playStartSounds = false;
			}
		} else if(GameController.currentState == GameController.GameState.eMoveToSlingshot) {
			UpdateMoveToSlingshot();
		}
	}

	private void UpdateSlingshotPress() {
		Ray ray = gameCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		// The press only counts if it lands on this object's collider and nothing is held yet.
		if(false == isPressed && collider.Raycast(ray, out hit, 1000)) {
			isPressed = true;
			shot.rigidbody.isKinematic = true;
			shot.GetComponent<UnitController>().SetSlingshot();
			shot.tag = "OnSlingShot";
			lastPlayStretching = 2.0f;
			
			// Переходим в состояние готовности к выстрелу
			GameController.currentState = GameController.GameState.eSlingshotOn;
		}
	}
	
	private void UpdateSlingshotUp() {
		// Sets gravity for the whole physics scene, not just this shot.
		Physics.gravity = new Vector3(0, -1.0f, 0);
		Vector3 currentPosition = new Vector3 (transform.position.x - 0.03f, transform.position.y + 0.35f, -0.95f);
		// Launch vector points from the dragged position back to the anchor, so pulling left and
		// down fires right and up.
		Vector3 transition = currentPosition - lastKnownPosition;
		
		shot.rigidbody.isKinematic = false;
		// Example: releasing 0.5 left and 0.2 below the anchor gives transition (0.5, 0.2) and
		// velocity (3.25, 1.0, 0).
		shot.rigidbody.velocity = new Vector3(transition.x * 6.5f,
												transition.y * 5.0f,
												0);
		Debug.Log ("Velocity: " + shot.rigidbody.velocity);
		isPressed = false;
		ClearLinePosition();

		GameController.currentState = GameController.GameState.eShot;
		shot.GetComponent<Rigidbody>().useGravity = true;
		shot.tag = "Shot";
		
		// Проигрываем звук выстрела
		gameObject.GetComponent<AudioSource>().clip = shotAudioClip;
		gameObject.GetComponent<AudioSource>().Play();

		// Enemies ignore collisions until this flag is "true", so nothing takes damage before the
		// first launch.
		if(PlayerPrefs.GetString("firstShot").Equals("false")) {
			PlayerPrefs.SetString("firstShot", "true");
		}
	}
	
	private void UpdateSlingshotMove() {
		// Anchor point of the band: the slingshot position nudged by (-0.03, +0.35).
		Vector3 currentPosition = new Vector3 (transform.position.x - 0.03f, transform.position.y + 0.35f, -0.95f);
		lastKnownPosition = gameCamera.ScreenToWorldPoint (new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
		lastKnownPosition = new Vector3 (lastKnownPosition.x, lastKnownPosition.y, -0.95f);
		
		// Clamps the shot to a circle of radius MAX_DISTANCE around the anchor; e.g. a drag offset
		// of (0.6, 0.8) has length 1.0 and is placed at (0.3, 0.4).
		if(Vector3.Distance(currentPosition, lastKnownPosition) >= MAX_DISTANCE) {
			Vector2 v = new Vector2(lastKnownPosition.x - currentPosition.x, 
			                        lastKnownPosition.y - currentPosition.y);
			
			// vLength is at least MAX_DISTANCE inside this branch, so the division cannot be by
			// zero.
			float vLength = Mathf.Sqrt(v.x * v.x + v.y * v.y);
			shot.transform.position = new Vector3(MAX_DISTANCE * (v.x / vLength) + currentPosition.x, 
			                                      MAX_DISTANCE * (v.y / vLength) + currentPosition.y,
			                                      -0.95f);
			// Storing the clamped point keeps the release speed bounded by the radius.
			lastKnownPosition = shot.transform.position;
		} else {
			shot.transform.position = new Vector3 (lastKnownPosition.x, 
			                                       lastKnownPosition.y, 
			                                       -0.95f);
		}
		
		UpdateLinePosition();
		
		// Press resets the timer to 2, so the first drag frame after a press plays the sound at
		// once.
		if(lastPlayStretching > 2.0f) {
			gameObject.GetComponent<AudioSource>().clip = stretchingAudioClip;
			gameObject.GetComponent<AudioSource>().Play();
			lastPlayStretching = 0.0f;
		}
		lastPlayStretching += Time.deltaTime;
	}
	
	void UpdateMoveToSlingshot() {
		// A new shot is taken only when none is held; the step toward the anchor is fixed at
		// pickup.
		if(null == shot && shotUnits.Count > 0) {
			shot = (GameObject)shotUnits[0];
			shotUnits.RemoveAt(0);
			// Keeps the shot from colliding with the slingshot while it flies in and sits on it.
			Physics.IgnoreCollision(shot.collider, GetComponent<Collider>());
			shot.transform.parent = physicsObjects.transform;
			
			offsetX = (transform.position.x - 0.03f - shot.transform.position.x) / COUNT_OFFSET_ITERATION;
			offsetY = (transform.position.y + 0.35f - shot.transform.position.y) / COUNT_OFFSET_ITERATION;
			rotationZ = 18;
		}
		Vector2 p1 = new Vector2 (transform.position.x - 0.03f, transform.position.y + 0.35f);
		Vector2 p2 = new Vector2 (shot.transform.position.x, shot.transform.position.y);
		float distance = Vector2.Distance (p1, p2);
		// Snaps into place when within 0.1 of the anchor or once it has risen above it, so
		// overshooting cannot leave it moving.
		if ( distance < 0.1 || transform.position.y + 0.35f < shot.transform.position.y) {
			shot.transform.position = new Vector3 ( transform.position.x - 0.03f, 
			                                        transform.position.y + 0.35f, 
			                                        -1.0f);
			shot.transform.localEulerAngles = new Vector3 (0, 0, 0);
			shot.rigidbody.isKinematic = false;
			GameController.currentState = GameController.GameState.eSlingshotOff;
		} else {
			shot.transform.position = new Vector3 (shot.transform.position.x + offsetX, 
			                                       shot.transform.position.y + offsetY, 
			                                       -0.95f);
			// Spins the shot 18 degrees per frame on its way in.
			shot.transform.localEulerAngles = new Vector3 (0, 0, shot.transform.localEulerAngles.z + rotationZ);
		}
	}
	
	public void UpdateBeginPosition() {
		// Fixed ends of both bands follow the slingshot height: y becomes localPosition.y - 2.76,
		// e.g. -2.76 at height 0.
		frontLine.GetComponent<LineRenderer>().SetPosition (0, new Vector3 (-0.54f, 
		                                                                   -3 - (-0.24f - transform.localPosition.y), 
		                                                                   -1));
		backLine.GetComponent<LineRenderer>().SetPosition (0, new Vector3 (-0.38f, 
		                                                                  -3 - (-0.24f - transform.localPosition.y), 
		                                                                  0));
	}
	
	private void UpdateLinePosition() {
		frontLineRenderer.SetPosition (1, new Vector3 (shot.transform.position.x,
		                                               shot.transform.position.y,
		                                               shot.transform.position.z));
		backLineRenderer.SetPosition (1, new Vector3 (shot.transform.position.x,
		                                              shot.transform.position.y,
		                                              shot.transform.position.z));
	}
	
	/// <summary>
	/// Collapses both band ends onto the anchor so the bands look slack.
	/// </summary>
	private void ClearLinePosition() {
		frontLineRenderer.SetPosition (1, new Vector3 (transform.position.x - 0.03f,
		                                               transform.position.y + 0.35f,
		                                               -1));
		backLineRenderer.SetPosition (1, new Vector3 (transform.position.x - 0.03f,
		                                               transform.position.y + 0.35f,
		                                               -1));
	}
	
	public void AddShotUnit(GameObject unit) {
		if(null == shotUnits) {
			shotUnits = new ArrayList();
			maxShotUnit = 0;
		} 
		shotUnits.Add(unit);
		// Counts only what is queued now, so items taken earlier are not included.
		maxShotUnit = shotUnits.Count;
	}
	
	public int GetUnusesUnitCount() {
		return shotUnits.Count;
	}
	
	public int GetUnitForLevel() {
		return maxShotUnit;
	}
	
	public void AddEnemyUnits(GameObject enemy) {
		if(null == enemyUnits) {
			enemyUnits = new ArrayList();
		} 
		enemyUnits.Add(enemy);
	}

	public void DeleteEnemyUnits(GameObject enemy) {
		enemyUnits.Remove(enemy);
	}

	/// <summary>
	/// Drops references only; the removed objects are not destroyed.
	/// </summary>
	public void Clear() {
		shotUnits.Clear ();
		enemyUnits.Clear();
		shot = null;
	}

	// Является ли конец игры
	// -1 - нет
	// 0 - поражение
	// 1 - победа
	public int IsEndLevel() {
		// Enemies are checked first, so clearing all of them wins even with no ammo left. Ammo
		// counts only the queue, so 0 can come back while the last shot is still flying.
		if(enemyUnits.Count == 0) {
			return 1;
		}
		
		if(shotUnits.Count == 0) {
			return 0;
		}
		return -1;
	}
}
